/*
 * Records that a user bookmarked a form, with audit fields; FormId and UserId are both nullable,
 * and Form and User are filled only on a read with children. The Form side lists these rows in its
 * FormBookmark collection through FormId.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MitaDex.Data.Entities
{
    [SQLite.Table("FormBookmark")]
    public class FormBookmark: IRepositories.IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }

        [ForeignKey(typeof(Form))]
        public Guid? FormId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Form Form { get; set; }

        [ForeignKey(typeof(User))]
        public Guid? UserId { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual User User { get; set; }
    }
}
