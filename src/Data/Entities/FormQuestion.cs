/*
 * Maps one question of a form section, with its text, flags, label and audit fields, plus links to
 * its section, question type and tenant. Properties is stored as one string column and serialized
 * as "properties", while PropertiesList holds QuestionTypeProperty rows read through their key to
 * this question; nothing here keeps the two in step. Answers and translations also load only on
 * reads with children, and ReadOnly means saving a question never writes them.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("FormQuestion")]
    public class FormQuestion: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public decimal Position { get; set; }

        public String Text { get; set; }

        public bool IsRequired { get; set; }

        public bool IsReadOnly { get; set; }

        public String ExternalId { get; set; }

        [JsonProperty(PropertyName = "properties")]
        public String Properties { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<QuestionTypeProperty> PropertiesList { get; set; }


        public String Label { get; set; }

        public String WorkflowLabel { get; set; }

        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }

        [ForeignKey(typeof(FormSection))]
        public Guid? FormSectionId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual FormSection FormSection { get; set; }

        /// <summary>
        /// A string key, unlike the Guid keys to section and tenant; a null value leaves
        /// QuestionType null after a read with children.
        /// </summary>
        [ForeignKey(typeof(QuestionType))]
        public String QuestionTypeId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual QuestionType QuestionType { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// The rows that name this question through their FormQuestionId.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormQuestion_i18n> FormQuestion_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormTaskAnswer> FormTaskAnswer { get; set; }
    }
}
