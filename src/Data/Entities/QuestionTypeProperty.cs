/*
 * Maps a QuestionTypeProperty row: a Prop and Value string pair tied to one form question, with
 * audit fields.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("QuestionTypeProperty")]
    public class QuestionTypeProperty : IAuditedEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Prop { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Non-nullable, so each row carries a form question id. There is no navigation property,
        /// so the question must be loaded separately by this id.
        /// </summary>
        [ForeignKey(typeof(FormQuestion))]
        public Guid FormQuestion_Id { get; set; }

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion
    }
}
