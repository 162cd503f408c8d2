/*
 * Keeps message entries against a task as SQLite rows that carry the shared audit fields.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table(nameof(FormTaskHistory))]
    public class FormTaskHistory : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Message { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        [ForeignKey(typeof(Task))]
        public Guid? FormTaskId { get; set; }

        /// <summary>
        /// Cascade read lets a recursive read load the owning task, and read-only stops a save with
        /// children from writing it back.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Task Task { get; set; }
    }
}
