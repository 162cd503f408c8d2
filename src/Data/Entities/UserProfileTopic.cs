/*
 * Defines the SQLite link row joining a user profile to a topic within a tenant, with audit fields
 * and a deletion flag. Its three nullable Guid foreign keys each pair with a read-only,
 * cascade-read navigation. The inverse lists sit on UserProfile and Topic. It can be built
 * implicitly from a UserProfileTopicDTO.
 */
namespace MitaDex.Data.Entities
{
	using System;
	using MitaDex.Data.DTOs;
	using MitaDex.Data.IRepositories;
	using SQLite;
	using SQLiteNetExtensions.Attributes;

	[Table("UserProfileTopic")]
	public class UserProfileTopic : IAuditedEntity
	{
		/// <inheritdoc />
		[PrimaryKey]
		public Guid Id { get; set; }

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

		[ForeignKey(typeof(UserProfile))]
		public Guid? UserProfileId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual UserProfile UserProfile { get; set; }

		[ForeignKey(typeof(Topic))]
		public Guid? TopicId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Topic Topic { get; set; }

		[ForeignKey(typeof(Tenant))]
		public Guid? TenantId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Tenant Tenant { get; set; }

		/// <summary>
		/// Id must parse as a Guid or the conversion throws. UserProfileId, TopicId and TenantId
		/// map null or empty strings to null and parse anything else, so a malformed key throws
		/// FormatException. Navigations are left unset.
		/// </summary>
		public static implicit operator UserProfileTopic(UserProfileTopicDTO userProfileTopicDTO)
		{
			return new UserProfileTopic
			{
				Id = Guid.Parse(userProfileTopicDTO.Id),
				InsertDate = userProfileTopicDTO.InsertDate,
				InsertUser = userProfileTopicDTO.InsertUser,
				IsDeleted = userProfileTopicDTO.IsDeleted,
				TenantId = string.IsNullOrEmpty(userProfileTopicDTO.TenantId) ? (Guid?)null : Guid.Parse(userProfileTopicDTO.TenantId),
				TopicId = string.IsNullOrEmpty(userProfileTopicDTO.TopicId) ? (Guid?)null : Guid.Parse(userProfileTopicDTO.TopicId),
				UpdateDate = userProfileTopicDTO.UpdateDate,
				UpdateUser = userProfileTopicDTO.UpdateUser,
				UserProfileId = string.IsNullOrEmpty(userProfileTopicDTO.UserProfileId) ? (Guid?)null : Guid.Parse(userProfileTopicDTO.UserProfileId)
			};
		}
	}
}
