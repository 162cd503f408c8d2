/*
 * Holds one translated feature name per language, found by the parent Feature through FeatureId; a
 * null FeatureId ties the row to no feature, and its navigation properties stay null unless read
 * with children.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("Feature_i18n")]
    public class Feature_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }

        [ForeignKey(typeof(Feature))]
        public Guid? FeatureId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Feature Feature { get; set; }

        [ForeignKey(typeof(Language))]
        public String LanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }
    }
}
