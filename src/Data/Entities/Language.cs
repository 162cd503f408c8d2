/*
 * Defines the language table, whose rows are keyed by a short string id rather than a Guid. Its
 * collections let a recursive SQLite-Net Extensions read pull in the translated rows and other
 * entities that point at a language. All of these relationships are cascade-read and read-only. As
 * a result, loading a language can fan out widely, while saving one writes only its own columns.
 * An implicit conversion turns the transfer object into an entity for storage.
 */
using MitaDex.Data.DTOs;
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("Language")]
    public class Language : IAuditedEntity
    {
        /// <summary>
        /// Holds at most five characters, the same string that the translation rows' LanguageId and
        /// the DefaultLanguageId columns store.
        /// </summary>
        [PrimaryKey, MaxLength(5)]
        public string Id { get; set; }

        public string Name { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// Each collection is filled only when a read cascades, and stays null after a plain table
        /// query. The library matches each one through a foreign key to Language on the child type,
        /// such as LanguageId on the translation tables or DefaultLanguageId on List and ListTree.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Action> Action { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Action_i18n> Action_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Feature> Feature { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Feature_i18n> Feature_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Form> Form { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Form_i18n> Form_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<FormQuestion_i18n> FormQuestion_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<FormSection_i18n> FormSection_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<List_i18n> List_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<List> List { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListItem_i18n> ListItem_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTree_i18n> ListTree_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTree> ListTree { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<ListTreeItem_i18n> ListTreeItem_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Location_i18n> Location_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Location> Location { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<QuestionType_i18n> QuestionType_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Role_i18n> Role_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Role> Role { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<TaskType_i18n> TaskType_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Topic_i18n> Topic_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Topic> Topic { get; set; }

        /// <summary>
        /// Users are also loaded on a cascade read, so a recursive read of a single language can
        /// pull in every related row across all of these collections.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<User> User { get; set; }

        /// <summary>
        /// This soft-delete flag is not copied by the DTO conversion, so a converted language
        /// starts as false.
        /// </summary>
        public bool IsDeleted { get; set; }

        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }

        /// <summary>
        /// Copies the identity, naming, default flag and audit fields, and leaves every collection
        /// null. Because the conversion is implicit, a LanguageDTO can be passed wherever a
        /// Language is expected, with no explicit cast.
        /// </summary>
        public static implicit operator Language(LanguageDTO languageDTO)
        {
            return new Language
            {
                Id = languageDTO.Id,
                Name = languageDTO.Name,
                CountryCode = languageDTO.CountryCode,
                CountryName = languageDTO.CountryName,
                IsDefault = languageDTO.IsDefault,
                InsertDate = languageDTO.InsertDate,
                UpdateDate = languageDTO.UpdateDate,
                InsertUser = languageDTO.InsertUser,
                UpdateUser = languageDTO.UpdateUser,
            };
        }
    }
}
