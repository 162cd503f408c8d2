/*
 * Maps a TaskType table row: a named, coded category with audit fields, together with the tasks
 * that use it and its names in each language. Both collections are ReadOnly and are filled on
 * cascade reads.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MitaDex.Data.Entities
{
    [Table("TaskType")]
    public class TaskType : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public string Name { get; set; }
        public string Code { get; set; }

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion
        /// <summary>
        /// Written as Entities.Task so it plainly names the entity, since System.Threading.Tasks is
        /// also imported.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Entities.Task> Task { get; set; }
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<TaskType_i18n> TaskType_i18n { get; set; }
    }
}
