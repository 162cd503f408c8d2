/*
 * Holds one language's name and description for a list tree, tied by key to the tree, the language
 * and the tenant. The navigations fill in on recursive reads and are never saved through.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("ListTree_i18n")]
    public class ListTree_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        [ForeignKey(typeof(ListTree))]
        public Guid? ListTreeId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ListTree ListTree { get; set; }

        /// <summary>
        /// This is a string, like the Language primary key it refers to.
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
