/*
 * Transfers one answer given within a form task and can be built implicitly from a stored
 * FormTaskAnswer entity.
 */
namespace MitaDex.Data.DTOs
{
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics.CodeAnalysis;
	using MitaDex.Data.Entities;
	using MitaDex.Enumerators;

	public class FormTaskAnswerDTO
	{
		public string Id { get; set; }
		public int SectionSequence { get; set; }
		public string SectionParent { get; set; }
		public string SectionUniqueId { get; set; }
		public string Value { get; set; }
		public string FormQuestionId { get; set; }
		public string FormTaskId { get; set; }
		public int? Position { get; set; }

		/// <summary>
		/// Builds the DTO field by field: Id, FormQuestionId and FormTaskId are turned into strings
		/// with ToString, while the section fields, Value and Position are copied as they are. A
		/// null entity throws NullReferenceException on the first member read.
		/// </summary>
		public static implicit operator FormTaskAnswerDTO(FormTaskAnswer formTaskAnswer) => new FormTaskAnswerDTO
		{
			SectionSequence = formTaskAnswer.SectionSequence,
			SectionParent = formTaskAnswer.SectionParent,
			Id = formTaskAnswer.Id.ToString(),
			SectionUniqueId = formTaskAnswer.SectionUniqueId,
			Value = formTaskAnswer.Value,
			FormQuestionId = formTaskAnswer.FormQuestionId.ToString(),
			FormTaskId = formTaskAnswer.FormTaskId.ToString(),
			Position = formTaskAnswer.Position

		};
	}
}
