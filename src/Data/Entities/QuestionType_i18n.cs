/*
 * Maps a QuestionType_i18n row: a question type's name and a Properties string in one language.
 * The row links to its language and question type through ReadOnly navigations that are filled on
 * cascade reads.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MitaDex.Data.Entities
{
    [Table("QuestionType_i18n")]
    public class QuestionType_i18n
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Kept as a single string; nothing in this class parses it.
        /// </summary>
        public string Properties { get; set; }

        [ForeignKey(typeof(Language))]
        public string LanguageId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual Language Language { get; set; }

        [ForeignKey(typeof(QuestionType))]
        public Guid? QuestionTypeId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual QuestionType QuestionType { get; set; }
    }
}
