/*
 * Defines the local SQLite row for a topic and converts a TopicDTO into it. SQLite-Net Extensions
 * attributes tie its foreign keys to Language, Tenant and a parent Topic, and declare collections
 * of children, forms, lists, translations and profile links. Every relationship is marked
 * cascade-read and read-only. Related objects therefore load together with a topic but are never
 * saved through it.
 */
namespace MitaDex.Data.Entities
{
	using System;
	using System.Collections.Generic;
	using MitaDex.Data.DTOs;
	using MitaDex.Data.IRepositories;
	using SQLite;
	using SQLiteNetExtensions.Attributes;

	[Table("Topic")]
	public class Topic : IAuditedEntity
	{
		[PrimaryKey]
		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Code { get; set; }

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

		[ForeignKey(typeof(Language))]
		public string DefaultLanguageId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Language Language { get; set; }

		[ForeignKey(typeof(Tenant))]
		public Guid? TenantId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Tenant Tenant { get; set; }

		/// <summary>
		/// Parent and Children both rest on this self-referencing key, which arranges topics into a
		/// tree.
		/// </summary>
		[ForeignKey(typeof(Topic))]
		public Guid? ParentId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Topic Parent { get; set; }
		
		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<Topic> Children { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<Form> Form { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<List>List { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<ListTree> ListTree { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<Topic_i18n> Topic_i18n { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<UserProfileTopic> UserProfileTopic { get; set; }
		


		/// <summary>
		/// Id goes through Guid.Parse, so a null or malformed DTO Id throws. ParentId and TenantId
		/// become null when the DTO value is null or empty; otherwise they are parsed, and
		/// malformed text throws FormatException. DefaultLanguageId stays a string, and every
		/// navigation property and collection is left unset.
		/// </summary>
		public static implicit operator Topic(TopicDTO topicDTO)
		{
			return new Topic
			{
				Code = topicDTO.Code,
				DefaultLanguageId = topicDTO.DefaultLanguageId,
				Id = Guid.Parse(topicDTO.Id),
				InsertDate = topicDTO.InsertDate,
				InsertUser = topicDTO.InsertUser,
				IsDeleted = topicDTO.IsDeleted,
				Name = topicDTO.Name,
				ParentId = string.IsNullOrEmpty(topicDTO.ParentId) ? (Guid?)null : Guid.Parse(topicDTO.ParentId),
				TenantId = string.IsNullOrEmpty(topicDTO.TenantId) ? (Guid?)null : Guid.Parse(topicDTO.TenantId),
				UpdateDate = topicDTO.UpdateDate,
				UpdateUser = topicDTO.UpdateUser,
			};
		}
	}
}
