/*
 * Holds a form's name and description in one language, keyed by its own Guid and tied to the form,
 * the language and the tenant.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("Form_i18n")]
    public class Form_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        [ForeignKey(typeof(Form))]
        public Guid? FormId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form Form { get; set; }

        /// <summary>
        /// This is a string rather than a Guid because Language uses a string primary key of at
        /// most five characters.
        /// </summary>
        [ForeignKey(typeof(Language))]
        public string LanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
