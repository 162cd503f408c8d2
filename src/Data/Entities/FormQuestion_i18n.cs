/*
 * Holds a question's text, properties string and label in one language, scoped by an optional
 * tenant. FormQuestion lists these rows through FormQuestionId; when FormQuestionId, LanguageId or
 * TenantId is null, the matching navigation property stays null after a read with children.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("FormQuestion_i18n")]
    public class FormQuestion_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public String Text { get; set; }
        public String Properties { get; set; }
        public String Label { get; set; }

        [ForeignKey(typeof(FormQuestion))]
        public Guid? FormQuestionId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual FormQuestion FormQuestion { get; set; }

        [ForeignKey(typeof(Language))]
        public String LanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
