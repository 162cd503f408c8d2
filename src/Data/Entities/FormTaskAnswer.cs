/*
 * Stores one answer to a form question for a task as a SQLite row, and builds such rows from the
 * transfer object through an implicit conversion. The nullable Guid foreign keys link the answer
 * to its task, question and tenant. The navigation properties are filled only when SQLite-Net
 * Extensions reads children. Because they are read-only, saving with children leaves the related
 * rows untouched.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table(nameof(FormTaskAnswer))]
    public class FormTaskAnswer : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public int SectionSequence { get; set; }
        public string Value { get; set; }
        public int? Position { get; set; }
        public string SectionParent { get; set; }
        public string SectionUniqueId { get; set; }
        public string Stream { get; set; }
        public string Format { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Starts as true, and the DTO conversion does not set it, so every converted answer comes
        /// out marked as synced.
        /// </summary>
        public bool Synced { get; set; } = true;
        public DateTimeOffset InsertDate { get; set; }

        public DateTimeOffset UpdateDate { get; set; }

        public string InsertUser { get; set; }

        public string UpdateUser { get; set; }

        [ForeignKey(typeof(Task))]
        public Guid? FormTaskId { get; set; }

        [ManyToOne(ReadOnly = true)]
        public virtual Task Task { get; set; }

        [ForeignKey(typeof(FormQuestion))]
        public Guid? FormQuestionId { get; set; }

        /// <summary>
        /// This is the only navigation here with cascade read, so a recursive read follows the
        /// question but not the task or the tenant.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]

        public virtual FormQuestion FormQuestion { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// Copies only the section, id, question, value, task and position fields; every other
        /// property keeps its default. Id must be a valid Guid string, or Guid.Parse throws. A null
        /// or empty question or task id becomes a null key, so a FormTaskId of "" gives null.
        /// </summary>
        public static implicit operator FormTaskAnswer(FormTaskAnswerDTO formTaskAnswer)
        {
            return new FormTaskAnswer
            {
                SectionSequence = formTaskAnswer.SectionSequence,
                SectionParent = formTaskAnswer.SectionParent,
                Id = Guid.Parse(formTaskAnswer.Id),
                SectionUniqueId = formTaskAnswer.SectionUniqueId,
                FormQuestionId = string.IsNullOrEmpty(formTaskAnswer.FormQuestionId) ? null as Guid? : Guid.Parse(formTaskAnswer.FormQuestionId),
                Value = formTaskAnswer.Value,
                FormTaskId = string.IsNullOrEmpty(formTaskAnswer.FormTaskId) ? null as Guid? : Guid.Parse(formTaskAnswer.FormTaskId),
                Position = formTaskAnswer.Position
            };
        }
    }
}
