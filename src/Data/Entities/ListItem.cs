/*
 * Stores one selectable entry of a list as an audited SQLite row, with a value, its display text
 * and its per-language texts, linked to its list and tenant.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("ListItem")]
    public class ListItem : IAuditedEntity
    {
        /// <summary>
        /// Kept as a string of up to 36 characters, the length of a hyphenated Guid, unlike the
        /// Guid keys used by most tables here.
        /// </summary>
        [PrimaryKey, MaxLength(36)]
        public string Id { get; set; }
        /// <summary>
        /// Value and Text are stored separately, so the stored value can differ from the text that
        /// is shown.
        /// </summary>
        public string Value { get; set; }
        public string Text { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }

        [ForeignKey(typeof(List))]
        public Guid? ListId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List List { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListItem_i18n> ListItem_i18n { get; set; }
    }
}
