/*
 * Gives a list item's text in one language, linked to the item, the language and the tenant. The
 * navigations fill only on cascade reads and are never saved through.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("ListItem_i18n")]
    public class ListItem_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// This string key matches Language's string Id, which is at most five characters.
        /// </summary>
        [ForeignKey(typeof(Language))]
        public string LanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        [ForeignKey(typeof(ListItem))]
        public Guid? ListItemId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ListItem ListItem { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
