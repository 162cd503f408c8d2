/*
 * Maps a Location_i18n row that holds a location's name in one language, optionally scoped to a
 * tenant. Each foreign key has a matching ReadOnly navigation that is loaded only on cascade
 * reads, and these rows keep no audit fields.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("Location_i18n")]
    public class Location_i18n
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

        /// <summary>
        /// Nullable, so a row need not point at a location.
        /// </summary>
        [ForeignKey(typeof(Location))]
        public Guid? LocationId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Location Location { get; set; }
    }
}
