/*
 * Links a list tree item to a user by string ids, one audited row per link. It has no navigation
 * properties, so reading it never loads the item or the user.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("ListTreeItemUser")]
    public class ListTreeItemUser : IAuditedEntity
    {
        [PrimaryKey, MaxLength(36)]
        public string Id { get; set; }

        [ForeignKey(typeof(ListTreeItem))]
        public string ListTreeItemId { get; set; }

        [ForeignKey(typeof(User))]
        public string UserId { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
    }
}
