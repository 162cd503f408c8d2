/*
 * Defines the local SQLite row for a user, with identity, login, lockout and audit data, plus
 * links to locations, language, tenant and a parent user. Id is a string of at most 36 characters,
 * while ParentId and TenantId are nullable Guids. Every relationship is read-only with cascade
 * reads, so related rows load with the user but are not written through it. An implicit conversion
 * builds a user from sign-in data.
 */
namespace MitaDex.Data.Entities
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Collections.Generic;
	using MitaDex.Data.DTOs;
	using MitaDex.Data.IRepositories;
	using Newtonsoft.Json.Converters;
	using SQLite;
	using SQLiteNetExtensions.Attributes;

	[Table("User")]
	public class User : IAuditedEntity
	{
		[PrimaryKey]
		[MaxLength(36)]
		public string Id { get; set; }

		/// <inheritdoc />
		public string Name { get; set; }

		/// <summary>
		/// Code of this user on the external tenant resource.
		/// </summary>
		public string ExternalId { get; set; }
		
		public string UserName { get; set; }
		
		public string NormalizedUserName { get; set; }

		public string Email { get; set; }

		public string NormalizedEmail { get; set; }

		public bool EmailConfirmed { get; set; }

		public string Password { get; set; }
		
		public string SecurityStamp { get; set; }

		public string ConcurrencyStamp { get; set; }

		public string PhoneNumber { get; set; }

		public bool PhoneNumberConfirmed { get; set; }

		public bool TwoFactorEnabled { get; set; }

		public DateTimeOffset? LockoutEnd { get; set; }

		public bool LockoutEnabled { get; set; }
		
		public int AccessFailedCount { get; set; }

		/// <summary>
		/// Define if user is activated
		/// </summary>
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

		/// <summary>
		/// CompanyLocationId and LocationId both reference Location. Each has its own navigation
		/// property, so the two locations resolve independently.
		/// </summary>
		[ForeignKey(typeof(Location))]
		public string CompanyLocationId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Location CompanyLocation { get; set; }
		
		[ForeignKey(typeof(Location))]
		public string LocationId { get; set; }
		
		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Location Location { get; set; }

		[ForeignKey(typeof(Language))]
		public string LanguageId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Language Language { get; set; }

		[ForeignKey(typeof(User))]
		public Guid? ParentId { get; set; }

		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual User Parent { get; set; }

		[ForeignKey(typeof(Tenant))]
		public Guid? TenantId { get; set; }

		/// <inheritdoc />
		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual Tenant Tenant { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<User> Children { get; set; }

		/// <summary>
		/// These collections are read-only inverse lists, filled only on cascading reads from rows
		/// whose foreign key targets User.
		/// </summary>
		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<FormScheduleRecurrency> FormScheduleRecurrency { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<Task> Task { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
		public virtual ICollection<UserProfile> UserProfile { get; set; }
		

		/// <summary>
		/// Copies only identity, contact, language and location fields. Flags, lockout data,
		/// tenant, parent and audit fields keep their defaults, so IsActive and IsDeleted are false
		/// and InsertDate is default(DateTimeOffset). A null DTO throws NullReferenceException.
		/// </summary>
		public static implicit operator User(SignInUserDTO signInUserDto) => new User {
			Id = signInUserDto.Id, 
			UserName = signInUserDto.UserName, 
			Name = signInUserDto.Name, 
			PhoneNumber = signInUserDto.PhoneNumber, 
			Email = signInUserDto.Email, 
			LanguageId = signInUserDto.LanguageId, 
			LocationId = signInUserDto.LocationId,
			CompanyLocationId = signInUserDto.CompanyLocationId
		};
	}
}
