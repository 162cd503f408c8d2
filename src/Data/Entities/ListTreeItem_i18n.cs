/*
 * Holds one language's text for a list tree item, linked by key to the item, the language and the
 * tenant. Its cascade-read, read-only navigations fill only on recursive reads.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("ListTreeItem_i18n")]
    public class ListTreeItem_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Text { get; set; }

        [ForeignKey(typeof(ListTreeItem))]
        public Guid? ListTreeItemId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ListTreeItem ListTreeItem { get; set; }

        /// <summary>
        /// This string key matches the string Id of Language, which is at most five characters.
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
