// Stand-in for SQLiteNetExtensions (not served by any registry): the relationship attributes the
// entities carry. A relationship property is no column, so each relationship attribute is also
// sqlite-net's IgnoreAttribute.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        CascadeRead = 1
    }

    /// <summary>The column holds the primary key of a row of ForeignType.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType) { ForeignType = foreignType; }

        public Type ForeignType { get; }
    }

    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }

        /// <summary>Read-only relations are loaded but never written back.</summary>
        public bool ReadOnly { get; set; }
    }

    /// <summary>A reference loaded through the foreign key of the same class.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : RelationshipAttribute { }

    /// <summary>A collection loaded through the foreign key that the element class has to this class.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute { }
}
