/*
 * Maps a Tenant table row with naming, concurrency-stamp and task-sequence fields plus audit
 * fields, and converts a TenantDTO into it. The class declares no navigation properties. Entities
 * that belong to a tenant point to it through their own TenantId keys.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("Tenant")]
    public class Tenant : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a tenant may leave EnableFormExternalID unset rather than true or false.
        /// </summary>
        public bool? EnableFormExternalID { get; set; }
        public string CanonicalName { get; set; }
        public string NormalizedCanonicalName { get; set; }
        public string ConcurrencyStamp { get; set; }
        public string TaskSequenceName { get; set; }

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion

        /// <summary>
        /// Copies every scalar field. Id goes through Guid.Parse, so a null DTO id throws an
        /// ArgumentNullException and malformed text throws a FormatException.
        /// </summary>
        public static implicit operator Tenant(TenantDTO tenantDTO) => new Tenant
        {
            CanonicalName = tenantDTO.CanonicalName,
            Id = Guid.Parse(tenantDTO.Id),
            EnableFormExternalID = tenantDTO.EnableFormExternalID,
            InsertDate = tenantDTO.InsertDate,
            InsertUser = tenantDTO.InsertUser,
            IsDeleted = tenantDTO.IsDeleted,
            Name = tenantDTO.Name,
            UpdateDate = tenantDTO.UpdateDate,
            UpdateUser = tenantDTO.UpdateUser,
            ConcurrencyStamp = tenantDTO.ConcurrencyStamp,
            NormalizedCanonicalName = tenantDTO.NormalizedCanonicalName,
            TaskSequenceName = tenantDTO.TaskSequenceName
        };
    }
}
