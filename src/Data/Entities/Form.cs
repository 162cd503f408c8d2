/*
 * Maps the Form table and turns a FormDTO into a Form through an implicit conversion. The entity
 * links to a previous version of itself, a default language, a location, a topic and a tenant, and
 * reads versions, translations, bookmarks, schedules, sections and tasks from rows whose foreign
 * key names it. Every relation is CascadeRead and ReadOnly, so children appear only when loaded
 * with children and are never saved with the form. JsonProperty attributes rename Name, InsertDate
 * and FormSection to title, createdAt and sections when Newtonsoft.Json serializes a form.
 */
using System;
using System.Collections.Generic;

using MitaDex.Data.DTOs;
using MitaDex.Enumerators;

using Newtonsoft.Json;

using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("Form")]
    public class Form: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        [JsonProperty(PropertyName = "title")]
        public String Name { get; set; }
        public String Description { get; set; }

        public DateTime? ActivationDate { get; set; }

        public DateTime? DeactivationDate { get; set; }

        public DocumentStatus Status { get; set; }

        public int Version { get; set; }

        public bool IsAnnonymous { get; set; }

        public bool Adhoc { get; set; }

        public String WorkflowSignal { get; set; }

        public String WorkflowLabel { get; set; }

        public bool IsTemplate { get; set; }

        public String ExternalId { get; set; }

        [JsonProperty(PropertyName = "createdAt")]
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Self-reference: PreviousVersion reads the form whose Id equals this value, and Versions
        /// below gathers the forms whose PreviousVersionId equals this form's Id, so this one
        /// column drives both directions.
        /// </summary>
        [ForeignKey(typeof(Form))]
        public Guid? PreviousVersionId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form PreviousVersion { get; set; }

        [ForeignKey(typeof(Language))]
        public String DefaultLanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }


        [ForeignKey(typeof(Location))]
        public Guid? LocationId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Location Location { get; set; }

        [ForeignKey(typeof(Topic))]
        public Guid? TopicId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Topic Topic { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// Filled from other Form rows whose PreviousVersionId equals this Id, so the list itself
        /// holds only the forms that point straight at this one.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<Form> Versions { get; set; }


        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<Form_i18n> Translations { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormBookmark> FormBookmark { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormScheduleRecurrency> FormScheduleRecurrency { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        [JsonProperty(PropertyName = "sections")]
        public virtual List<FormSection> FormSection { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<Task> Task { get; set; }

        /// <summary>
        /// Copies scalar fields from the DTO and parses its string ids to Guids; navigation
        /// properties and collections stay null, and ExternalId, WorkflowSignal and WorkflowLabel
        /// are not set. Each optional id that is null or empty becomes null, e.g. TopicId "" gives
        /// TopicId null, while a non-empty string that is not a Guid makes Guid.Parse throw
        /// FormatException. Id is parsed with no such check, so a null Id throws
        /// ArgumentNullException and an empty one FormatException.
        /// </summary>
        public static implicit operator Form(FormDTO formDTO)
        {
            return new Form
            {
                ActivationDate = formDTO.ActivationDate,
                Adhoc = formDTO.Adhoc,
                DeactivationDate = formDTO.DeactivationDate,
                DefaultLanguageId = formDTO.DefaultLanguageId,
                Description = formDTO.Description,
                IsAnnonymous = formDTO.IsAnnonymous,
                IsDeleted = formDTO.IsDeleted,
                IsTemplate = formDTO.IsTemplate,
                LocationId = !String.IsNullOrEmpty(formDTO.LocationId) ? Guid.Parse(formDTO.LocationId): (Guid?)null,
                PreviousVersionId = !String.IsNullOrEmpty(formDTO.PreviousVersionId) ? Guid.Parse(formDTO.PreviousVersionId) : (Guid?)null,
                Status = formDTO.Status,
                TenantId = !String.IsNullOrEmpty(formDTO.TenantId) ? Guid.Parse(formDTO.TenantId) : (Guid?)null,
                TopicId = !String.IsNullOrEmpty(formDTO.TopicId) ? Guid.Parse(formDTO.TopicId) : (Guid?)null,
                Version = formDTO.Version,
                Id = Guid.Parse(formDTO.Id),
                Name = formDTO.Name,
                InsertDate = formDTO.InsertDate,
                UpdateDate = formDTO.UpdateDate,
                InsertUser = formDTO.InsertUser,
                UpdateUser = formDTO.UpdateUser
            };
        }
    }
}
