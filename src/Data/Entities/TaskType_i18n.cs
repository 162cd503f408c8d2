/*
 * Maps a TaskType_i18n row: one task type's name in one language. ReadOnly navigations to the
 * language and the task type are filled on cascade reads.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("TaskType_i18n")]
    public class TaskType_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }

        [ForeignKey(typeof(Language))]
        public string LanguageId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        /// <summary>
        /// Nullable, so a row may lack a task type.
        /// </summary>
        [ForeignKey(typeof(TaskType))]
        public Guid? TaskTypeId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual TaskType TaskType { get; set; }
    }
}
