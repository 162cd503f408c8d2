/*
 * Holds a section's name and description in one language, optionally per tenant; FormSection
 * gathers these rows through FormSectionId. All three links are ReadOnly cascade reads, so setting
 * the FormSection, Language or Tenant objects changes nothing on save and only the key columns are
 * stored.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("FormSection_i18n")]
    public class FormSection_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }

        [ForeignKey(typeof(FormSection))]
        public Guid? FormSectionId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual FormSection FormSection { get; set; }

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
