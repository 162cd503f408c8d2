/*
 * Maps a Role_i18n row that holds a role's name in one language, optionally for a tenant. The
 * Language, Role and Tenant navigations are ReadOnly and are filled from their foreign keys only
 * by cascade reads.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("Role_i18n")]
    public class Role_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }

        [ForeignKey(typeof(Language))]
        public string LanguageId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        /// <summary>
        /// Nullable, so a translation row may exist without a role link.
        /// </summary>
        [ForeignKey(typeof(Role))]
        public Guid? RoleId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Role Role { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
