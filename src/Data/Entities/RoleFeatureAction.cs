/*
 * Maps a RoleFeatureAction row that links a role to an action, optionally within a tenant, with
 * audit fields. Each of its three nullable foreign keys has a ReadOnly many-to-one navigation that
 * is loaded on cascade reads and not written back on save.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("RoleFeatureAction")]
    public class RoleFeatureAction: IAuditedEntity
    {
        /// <summary>
        /// The row has no data columns of its own beyond audit fields; it exists only to join its
        /// foreign keys.
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion

        /// <summary>
        /// RoleId and ActionId are both nullable, so nothing here requires a complete role-action
        /// pair.
        /// </summary>
        [ForeignKey(typeof(Role))]
        public Guid? RoleId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Role Role { get; set; }

        /// <summary>
        /// The name is fully qualified so the attribute targets MitaDex's Action entity and not
        /// System.Action.
        /// </summary>
        [ForeignKey(typeof(MitaDex.Data.Entities.Action))]
        public Guid? ActionId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual MitaDex.Data.Entities.Action Action { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
