/*
 * Describes a named tree of items with a default language, location, topic and tenant. It exposes
 * its items and translations as read-only, cascade-read collections. Its Id is a string of up to
 * 36 characters, so items refer to it through the string ListTreeId.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table(nameof(ListTree))]
    public class ListTree : IAuditedEntity
    {
        [PrimaryKey, MaxLength(36)]
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }

        [ForeignKey(typeof(Language))]
        public string DefaultLanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        /// <summary>
        /// This is a string key here, while List stores its LocationId as a Guid.
        /// </summary>
        [ForeignKey(typeof(Location))]
        public string LocationId { get; set; }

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
        /// Holds every ListTreeItem whose ListTreeId equals this Id, roots and children alike. The
        /// hierarchy itself comes from each item's ParentId.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTreeItem> ListTreeItem { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTree_i18n> ListTree_i18n { get; set; }
    }
}
