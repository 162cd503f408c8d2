/*
 * Maps the Action table for SQLite-net, with audit fields and links to a default Language, an
 * optional owning Feature, translations and role grants. Every relation is CascadeRead and
 * ReadOnly, so SQLiteNetExtensions fills them only on reads with children and never writes them
 * back; changing a link means setting its foreign-key column.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("Action")]
    public class Action: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }

        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }

        [ForeignKey(typeof(Language))]
        public String DefaultLanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }


        /// <summary>
        /// Nullable, so an action can exist with no feature; Feature then stays null after a read
        /// with children.
        /// </summary>
        [ForeignKey(typeof(Feature))]
        public Guid? FeatureId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Feature Feature { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Action_i18n> Action_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<RoleFeatureAction> RoleFeatureAction { get; set; }
    }
}
