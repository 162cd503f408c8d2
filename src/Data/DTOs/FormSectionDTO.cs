/*
 * Declares a form-section transfer type with no properties, so it carries no data.
 */
namespace MitaDex.Data.DTOs
{
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics.CodeAnalysis;

	public class FormSectionDTO
	{
	}
}
