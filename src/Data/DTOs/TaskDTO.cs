/*
 * Holds a task in a flat, string-keyed shape. An implicit conversion builds it from a Task entity,
 * so a Task can be assigned or passed wherever a TaskDTO is expected. The conversion copies the
 * core fields, the base audit fields and the answer list, and turns each id into a string. It does
 * not set location code and name, user names, workflow fields or the recurrency window, so those
 * keep their defaults until filled separately.
 */
using System;
using System.Collections.Generic;

using MitaDex.Data.Entities;
using MitaDex.Enumerators;
using MitaDex.Interfaces;

namespace MitaDex.Data.DTOs
{
    public class TaskDTO : BaseEntityDTO
    {

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty string for DTOs built directly, but the Task conversion replaces it
        /// with the entity's value as is.
        /// </summary>
        public string Description { get; set; } = "";

        public string Status { get; set; }

        /// <summary>
        /// Unlike StartDate and EndDate this is not nullable, so an unset DTO holds
        /// DateTimeOffset's default.
        /// </summary>
        public DateTimeOffset ScheduleDate { get; set; }

        public DateTimeOffset? StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }

        public string TaskTypeCode { get; set; }

        public string LocationId { get; set; }
        public string LocationCode { get; set; }
        public string LocationName { get; set; }

        public string UserId { get; set; }
        public string UserName { get; set; }

        public string InsertUserName { get; set; }
        public string UpdateUserName { get; set; }

        public string FormId { get; set; }
        public string LanguageId { get; set; }
        public string TenantId { get; set; }
        public string TaskTypeId { get; set; }
        public virtual List<FormTaskAnswer> FormTaskAnswers { get; set; }

        public string WorkflowSignal { get; set; }
        public string WorkflowLabel { get; set; }
        public decimal? FriendlyId { get; set; }
        public string CorrelationId { get; set; }
        public bool? Indeterminate { get; set; }
        public bool? IsActive { get; set; }
        public string Option { get; set; }
        public string FormScheduleRecurrencyId { get; set; }
        public DateTimeOffset? FormScheduleRecurrencyStart { get; set; }
        public DateTimeOffset? FormScheduleRecurrencyEnd { get; set; }

        public string ScheduleSequence { get; set; }

        public bool ReOpen { get; set; } = false;

        /// <summary>
        /// Because the conversion is implicit, no cast is needed, and it has no null check, so a
        /// null task throws on the first member read.
        /// </summary>
        public static implicit operator TaskDTO(Task task)
        {
            // If an id's string form is empty, as with a nullable id that has no value, null is
            // stored instead of "". Id alone is converted without that check.
            return new TaskDTO
            {
                Description = task.Description,
                Status = task.Status,
                Id = task.Id.ToString(),
                StartDate = task.StartDate,
                EndDate = task.EndDate,
                ScheduleDate = task.ScheduleDate,
                InsertDate = task.InsertDate,
                InsertUser = task.InsertUser,
                IsDeleted = task.IsDeleted,
                Name = task.Name,
                FriendlyId = task.FriendlyId,
                FormTaskAnswers = task.FormTaskAnswer,
                LocationId = string.IsNullOrEmpty(task.LocationId.ToString()) ? null : task.LocationId.ToString(),
                TenantId = string.IsNullOrEmpty(task.TenantId.ToString()) ? null : task.TenantId.ToString(),
                TaskTypeId = string.IsNullOrEmpty(task.TaskTypeId.ToString()) ? null : task.TaskTypeId.ToString(),
                FormId = string.IsNullOrEmpty(task.FormId.ToString()) ? null : task.FormId.ToString(),
                UserId = string.IsNullOrEmpty(task.UserId.ToString()) ? null : task.UserId.ToString(),
                UpdateDate = task.UpdateDate,
                UpdateUser = task.UpdateUser
            };
        }
    }

}
