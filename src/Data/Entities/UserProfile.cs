/*
 * Defines the SQLite row that ties a user to a role and a location within a tenant, with audit
 * fields and an active flag. Each foreign key is a nullable Guid paired with a read-only,
 * cascade-read navigation. Linked UserProfileTopic rows hang off it as a collection. A
 * UserProfileDTO converts into it implicitly.
 */
namespace MitaDex.Data.Entities
{
	using System;
	using System.Collections.Generic;
	using MitaDex.Data.DTOs;
	using MitaDex.Data.IRepositories;
	using SQLite;
	using SQLiteNetExtensions.Attributes;

	[Table("UserProfile")]
	public class UserProfile : IAuditedEntity
	{
		/// <inheritdoc />
		[PrimaryKey]
		public Guid Id { get; set; }

		public bool IsActive { get; set; }

		/// <inheritdoc />
		public DateTimeOffset InsertDate { get; set; }

		/// <inheritdoc />
		public DateTimeOffset UpdateDate { get; set; }

		/// <inheritdoc />
		public string InsertUser { get; set; }

		/// <inheritdoc />
		public string UpdateUser { get; set; }

		/// <inheritdoc />
		public bool IsDeleted { get; set; }

		[ForeignKey(typeof(Tenant))]
		public Guid? TenantId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Tenant Tenant { get; set; }

		[ForeignKey(typeof(User))]
		public Guid? UserId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual User User { get; set; }

		[ForeignKey(typeof(Role))]
		public Guid? RoleId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Role Role { get; set; }

		[ForeignKey(typeof(Location))]
		public Guid? LocationId { get; set; }
		
		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Location Location { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<UserProfileTopic> UserProfileTopic { get; set; }

		/// <summary>
		/// Guid.Parse on Id means a null or malformed DTO Id throws. LocationId, RoleId, TenantId
		/// and UserId become null when null or empty; anything else is parsed, and malformed text
		/// throws FormatException. Navigations and the topic collection are not filled here.
		/// </summary>
		public static implicit operator UserProfile(UserProfileDTO userProfileDTO)
		{
			return new UserProfile
			{
				Id = Guid.Parse(userProfileDTO.Id),
				InsertDate = userProfileDTO.InsertDate,
				InsertUser = userProfileDTO.InsertUser,
				IsActive = userProfileDTO.IsActive,
				IsDeleted = userProfileDTO.IsDeleted,
				LocationId = string.IsNullOrEmpty(userProfileDTO.LocationId) ? (Guid?)null : Guid.Parse(userProfileDTO.LocationId),
				RoleId = string.IsNullOrEmpty(userProfileDTO.RoleId) ? (Guid?)null : Guid.Parse(userProfileDTO.RoleId),
				TenantId = string.IsNullOrEmpty(userProfileDTO.TenantId) ? (Guid?)null : Guid.Parse(userProfileDTO.TenantId),
				UpdateDate = userProfileDTO.UpdateDate,
				UpdateUser = userProfileDTO.UpdateUser,
				UserId = string.IsNullOrEmpty(userProfileDTO.UserId) ? (Guid?)null : Guid.Parse(userProfileDTO.UserId)
			};
		}
	}
}
