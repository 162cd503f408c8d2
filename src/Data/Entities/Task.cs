/*
 * Maps a Task table row: work with a status, a schedule date and optional start and end times. It
 * links to a form, task type, location, user, language, tenant and schedule recurrence, and to the
 * answers and history recorded against it. It implements IAuditedEntity and IHasLocation. An
 * implicit conversion from TaskDTO builds a task from scalar fields and parsed Guid keys, with no
 * relationships loaded.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.IRepositories;
using MitaDex.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("Task")]
    public class Task : IAuditedEntity, IHasLocation
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// ScheduleDate is required, while StartDate and EndDate are nullable, so a task can carry
        /// a schedule without start or end times.
        /// </summary>
        public DateTime ScheduleDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string ScheduleSequence { get; set; }
        public string Discriminator { get; set; }
        public string CorrelationId { get; set; }
        public decimal? FriendlyId { get; set; }
        /// <summary>
        /// Defaults to true for every new instance, including tasks built by the DTO conversion
        /// below, which does not assign it.
        /// </summary>
        public bool Synced { get; set; } = true;

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion

        [ForeignKey(typeof(FormScheduleRecurrency))]
        public Guid? FormScheduleRecurrencyId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual FormScheduleRecurrency FormScheduleRecurrency { get; set; }

        [ForeignKey(typeof(Language))]
        public string LanguageId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        [ForeignKey(typeof(TaskType))]
        public Guid? TaskTypeId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual TaskType TaskType { get; set; }

        /// <summary>
        /// A string key, matching the string Id of Location.
        /// </summary>
        [ForeignKey(typeof(Location))]
        public string LocationId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Location Location { get; set; }

        [ForeignKey(typeof(User))]
        public string UserId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual User User { get; set; }

        [ForeignKey(typeof(Form))]
        public Guid? FormId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form Form { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormTaskAnswer> FormTaskAnswer { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormTaskHistory> FormTaskHistory { get; set; }
        /// <summary>
        /// Id is parsed unconditionally, so a null or malformed DTO id throws. ScheduleSequence,
        /// Discriminator, CorrelationId, FriendlyId, FormScheduleRecurrencyId and LanguageId are
        /// not copied and keep their defaults.
        /// </summary>
        public static implicit operator Task(TaskDTO taskDTO)
        {
            var task = new Task
            {
                Description = taskDTO.Description,
                Status = taskDTO.Status,
                Id = Guid.Parse(taskDTO.Id),
                InsertDate = taskDTO.InsertDate,
                InsertUser = taskDTO.InsertUser,
                IsDeleted = taskDTO.IsDeleted,
            };
            // The DTO dates are offset values, and .DateTime keeps the clock reading while
            // dropping the offset: 09:30 at +02:00 becomes 09:30, not the UTC time 07:30. A null
            // DTO date stays null through the ?. operator.
            task.StartDate = taskDTO.StartDate?.DateTime;
            task.EndDate = taskDTO.EndDate?.DateTime;
            // The DTO's ScheduleDate is not nullable, so it converts without a null check.
            task.ScheduleDate = taskDTO.ScheduleDate.DateTime;
            task.Name = taskDTO.Name;
            task.LocationId = taskDTO.LocationId;
            // Example: null or "" gives null, and a valid Guid string gives that Guid. Any other
            // text makes Guid.Parse throw a FormatException; TaskTypeId and FormId below follow
            // the same rule.
            task.TenantId = (!string.IsNullOrEmpty(taskDTO.TenantId)) ?
                (Guid?)Guid.Parse(taskDTO.TenantId) :
                null;

            task.TaskTypeId = (!string.IsNullOrEmpty(taskDTO.TaskTypeId)) ?
                (Guid?)Guid.Parse(taskDTO.TaskTypeId) :
                null;
            task.FormId = (!string.IsNullOrEmpty(taskDTO.FormId)) ?
                (Guid?)Guid.Parse(taskDTO.FormId) :
                null;
            task.UserId = taskDTO.UserId;
            task.UpdateDate = taskDTO.UpdateDate;
            task.UpdateUser = taskDTO.UpdateUser;

            return task;
        }
    }
}
