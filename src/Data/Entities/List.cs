/*
 * Describes a named list with a default language, an optional topic, location and tenant, plus its
 * translations and items. Foreign keys hold the links. The cascade-read navigations fill in on
 * recursive reads, and because they are read-only they are never written back through the
 * relationship.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table(nameof(List))]
    public class List : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }

        /// <summary>
        /// This is a string key, so it refers to Language's string Id, and the Language navigation
        /// below resolves through it.
        /// </summary>
        [ForeignKey(typeof(Language))]
        public string DefaultLanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        [ForeignKey(typeof(Topic))]
        public Guid? TopicId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Topic Topic { get; set; }

        [ForeignKey(typeof(Location))]
        public Guid? LocationId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Location Location { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<List_i18n> List_i18n { get; set; }

        /// <summary>
        /// Filled from the ListItem rows whose ListId holds this list's Id. Because it is
        /// read-only, adding items here and saving with children stores nothing for them.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListItem> ListItem { get; set; }
    }
}
