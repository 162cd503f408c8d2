/*
 * Stores a node in a list tree. Each item names its tree through ListTreeId and its parent through
 * ParentId, and the Parent and Children navigations let a recursive read walk the hierarchy. An
 * item also carries display text, a code, an optional form id and per-language texts.
 */
using MitaDex.Data.IRepositories;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("ListTreeItem")]
    public class ListTreeItem : IAuditedEntity
    {
        [PrimaryKey, MaxLength(36)]
        public string Id { get; set; }
        /// <summary>
        /// Json.NET serializes this under the name "name", while the SQLite column keeps the name
        /// Text.
        /// </summary>
        [JsonProperty("name")]
        public string Text { get; set; }
        public string Code { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public Guid? FormId { get; set; }

        /// <summary>
        /// Refers to another row of this same table; when it is null, Parent stays empty after a
        /// read.
        /// </summary>
        [ForeignKey(typeof(ListTreeItem))]
        public string ParentId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ListTreeItem Parent { get; set; }

        /// <summary>
        /// Never returns null, so anything that shows the item through ToString gets an empty label
        /// when Text is missing.
        /// </summary>
        public override string ToString()
        {
            return Text ?? "";
        }

        [ForeignKey(typeof(ListTree))]
        public string ListTreeId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ListTree ListTree { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form Form { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTreeItem_i18n> ListTreeItem_i18n { get; set; }

        /// <summary>
        /// Filled from the items whose ParentId equals this Id, one level down. Each child's own
        /// Children continues the walk on a recursive read.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<ListTreeItem> Children { get; set; }
    }
}
