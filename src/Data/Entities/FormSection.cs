/*
 * Maps a section of a form, holding its questions, translations, audit fields and a Columns count.
 * Newtonsoft.Json writes Name as "section" and the question list as "fields", and sections in turn
 * appear in a Form's "sections" list. LinkedOptionId, LinkedQuestionId and LinkedSectionId are
 * bare strings with no ForeignKey attribute, so no navigation property is loaded for them and this
 * mapping enforces no relation. Questions come from FormQuestion rows whose FormSectionId equals
 * this Id.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("FormSection")]
    public class FormSection: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        [JsonProperty(PropertyName = "section")]
        public String Name { get; set; }
        public decimal Position { get; set; }
        public bool IsRepeatable { get; set; }
        public String ExternalId { get; set; }
        public String LinkedOptionId { get; set; }
        public String LinkedQuestionId { get; set; }
        public String LinkedSectionId { get; set; }
        public String Description { get; set; }
        public String Title { get; set; }
        public int Columns { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }

        [ForeignKey(typeof(Form))]
        public Guid? FormId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form Form { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        [JsonProperty(PropertyName = "fields")]
        public virtual List<FormQuestion> FormQuestion { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormSection_i18n> FormSection_i18n { get; set; }
    }
}
