/*
 * Maps a QuestionType table row with audit fields, along with the form questions and translations
 * that point to it. The Newtonsoft JsonProperty attributes give the names used when this type is
 * serialized to or read from JSON, and those names differ from the property and column names.
 */
using MitaDex.Data.IRepositories;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MitaDex.Data.Entities
{
    [Table("QuestionType")]
    public class QuestionType : IAuditedEntity
    {
        /// <summary>
        /// Appears as "index" in JSON but is stored as the string primary key. Name, DataType and
        /// Code likewise appear as "title", "icon" and "type".
        /// </summary>
        [PrimaryKey]
        [JsonProperty("index")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Name { get; set; }

        [JsonProperty("icon")]
        public string DataType { get; set; }

        [JsonProperty("type")]
        public string Code { get; set; }

        #region IAuditedEntity
        public DateTimeOffset InsertDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
        public string InsertUser { get; set; }
        public string UpdateUser { get; set; }
        public bool IsDeleted { get; set; }
        #endregion

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<FormQuestion> FormQuestion { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public virtual List<QuestionType_i18n> QuestionType_i18n { get; set; }
    }
}
