/*
 * Maps a Location table row: a node in a tree of locations linked through ParentId, with audit
 * fields, a default language and an optional tenant. SQLite-Net Extensions fills the navigation
 * properties on reads with children, and because they are ReadOnly they are not written back on
 * save. An implicit conversion turns a LocationDTO into this entity by copying its scalar fields
 * and parsing the tenant id. The converted entity has every navigation property left null.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("Location")]
    public class Location : IAuditedEntity
    {
        /// <summary>
        /// The string key is capped at 36 characters, which fits a Guid in its hyphenated text
        /// form.
        /// </summary>
        [PrimaryKey]
        [MaxLength(36)]
        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Position { get; set; }
        public string ExternalId { get; set; }
        /// <summary>
        /// Falls back to an empty string, so display code never receives null for a location
        /// without a name.
        /// </summary>
        public override string ToString() => Name ?? "";

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion

        [ForeignKey(typeof(Language))]
        public string DefaultLanguageId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        /// <summary>
        /// Self-reference: a row's ParentId points at another Location, and the Children collection
        /// below is the reverse side of this link. A null ParentId marks a root.
        /// </summary>
        [ForeignKey(typeof(Location))]
        public string ParentId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Location Parent { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<Location> Children { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Form> Form { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<List> List { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTree> ListTree { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Location_i18n> Location_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Task> Task { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<User> User { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<UserProfile> UserProfile { get; set; }

        /// <summary>
        /// Builds a new entity from the DTO field by field, with no relationships loaded. Position
        /// needs an explicit decimal cast from the DTO's type. For TenantId, null or "" gives null
        /// and a valid Guid string gives that Guid. Any other text makes Guid.Parse throw a
        /// FormatException, which aborts the whole conversion.
        /// </summary>
        public static implicit operator Location(LocationDTO locationDTO)
        {
            return new Location
            {
                Code = locationDTO.Code,
                DefaultLanguageId = locationDTO.DefaultLanguageId,
                ExternalId = locationDTO.ExternalId,
                Id = locationDTO.Id,
                InsertDate = locationDTO.InsertDate,
                InsertUser = locationDTO.InsertUser,
                IsDeleted = locationDTO.IsDeleted,
                Name = locationDTO.Name,
                ParentId = locationDTO.ParentId,
                Position = (decimal)locationDTO.Position,
                TenantId = (!string.IsNullOrEmpty(locationDTO.TenantId)) ?
                    (Guid?)Guid.Parse(locationDTO.TenantId) :
                    null,
                UpdateDate = locationDTO.UpdateDate,
                UpdateUser = locationDTO.UpdateUser
            };
        }
    }
}
