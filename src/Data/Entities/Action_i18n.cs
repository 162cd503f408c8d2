/*
 * Holds one translated name of an Action for one language; the parent Action fills its Action_i18n
 * collection from rows whose ActionId matches its Id, and both links load only on reads with
 * children.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("Action_i18n")]
    public class Action_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }

        [ForeignKey(typeof(Action))]
        public Guid? ActionId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Action Action { get; set; }

        [ForeignKey(typeof(Language))]
        public String LanguageId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }
    }
}
