/*
 * Defines the SQLite row holding a topic's name in one language, scoped to a tenant. Its Tenant,
 * Language and Topic foreign keys each pair with a read-only, cascade-read navigation. Topic
 * reaches these rows through its Topic_i18n collection.
 */
namespace MitaDex.Data.Entities
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using SQLite;
	using SQLiteNetExtensions.Attributes;

	[Table("Topic_i18n")]
	public class Topic_i18n
	{
		[PrimaryKey]
		public Guid Id { get; set; }

		public string Name { get; set; }
		
		[ForeignKey(typeof(Tenant))]
		public Guid? TenantId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Tenant Tenant { get; set; }

		[ForeignKey(typeof(Language))]
		public string LanguageId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Language Language { get; set; }

		[ForeignKey(typeof(Topic))]
		public Guid? TopicId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Topic Topic { get; set; }
	}
}
