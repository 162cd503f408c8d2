/*
 * Transfers a form's definition, inheriting identity, deletion flag and audit fields from
 * BaseEntityDTO. The identifiers for the previous version, languages, location, tenant and topic
 * travel as strings, not Guids. Version is a plain int, while the answer, section and question
 * counts are nullable. A null count is therefore distinct from a count of zero.
 */
namespace MitaDex.Data.DTOs
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics.CodeAnalysis;
	using MitaDex.Enumerators;

	public class FormDTO : BaseEntityDTO
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public DocumentStatus Status { get; set; }
		public DateTime? ActivationDate { get; set; }
		public DateTime? DeactivationDate { get; set; }
		public int Version { get; set; }
		public string PreviousVersionId { get; set; }
		public bool IsAnnonymous { get; set; }
		public bool Adhoc { get; set; }
		public bool Bookmark { get; set; }
		public string DefaultLanguageId { get; set; }
		public string TranslatedLanguageId { get; set; }
		public string LocationId { get; set; }
		public string TenantId { get; set; }
		public string TopicId { get; set; }

		public string InsertUserName { get; set; }
		public string UpdateUserName { get; set; }
		
		public int? CountAnswers { get; set; }
		public int? CountSections { get; set; }
		public int? CountQuestions { get; set; }
		public bool IsTemplate { get; set; }
	}
}
