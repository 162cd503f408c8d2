/*
 * Transfers a location, inheriting identity, deletion flag and audit fields from BaseEntityDTO. It
 * adds a code, a position and language, external, parent and tenant identifiers as strings.
 */
namespace MitaDex.Data.DTOs
{
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics.CodeAnalysis;

	public class LocationDTO : BaseEntityDTO
	{
		public string Name { get; set; }
		public string Code { get; set; }
		public string DefaultLanguageId { get; set; }
		public int Position { get; set; }
		public string ExternalId { get; set; }
		
		public string ParentId { get; set; }
		
		public string TenantId { get; set; }

	}
}
