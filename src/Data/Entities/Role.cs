/*
 * Maps a Role table row: a named role with an active flag, audit fields, a default language and an
 * optional tenant. Its collections gather the translations, feature-action links and user profiles
 * that reference the role. SQLite-Net Extensions fills them on reads with children, and their
 * ReadOnly setting keeps them from being written on save.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("Role")]
    public class Role : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Separate from the audited IsDeleted flag, so being active and being deleted are set
        /// independently of each other.
        /// </summary>
        public bool IsActive { get; set; }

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

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Role_i18n> Role_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<RoleFeatureAction> RoleFeatureAction { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<UserProfile> UserProfile { get; set; }
    }
}
