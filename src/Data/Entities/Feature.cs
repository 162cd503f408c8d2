/*
 * Maps the Feature table with audit fields, an IsActive switch and a link to a default Language.
 * Its three collections are loaded on reads with children from rows whose foreign key names this
 * feature: Action and Feature_i18n through their FeatureId, TenantFeature through its own key to
 * Feature. All are ReadOnly, so inserting or updating a feature never writes these children.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("Feature")]
    public class Feature: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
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

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Action> Action { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<Feature_i18n> Feature_i18n { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual ICollection<TenantFeature> TenantFeature { get; set; }
    }
}
