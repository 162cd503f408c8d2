/*
 * Maps a TenantFeature row that links a tenant to a feature, with audit fields and no other data.
 * Both foreign keys are nullable Guids, each with a ReadOnly many-to-one navigation that is filled
 * on cascade reads and not saved back.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("TenantFeature")]
    public class TenantFeature : IAuditedEntity
    {
        /// <summary>
        /// The row has its own Guid key, separate from the feature and tenant ids, so the key does
        /// not stop the same pair from appearing twice.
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

        [ForeignKey(typeof(Feature))]
        public Guid? FeatureId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Feature Feature { get; set; }

        [ForeignKey(typeof(Tenant))]
        public Guid? TenantId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Tenant Tenant { get; set; }
    }
}
