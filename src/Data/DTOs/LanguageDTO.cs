/*
 * Transfers a language with its country code, country name and default flag. It carries its own
 * audit fields instead of inheriting BaseEntityDTO.
 */
namespace MitaDex.Data.DTOs
{
	using System;

	public class LanguageDTO
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string CountryCode { get; set; }
		public string CountryName { get; set; }
		public bool IsDefault { get; set; }
		public DateTimeOffset InsertDate { get; set; }
		public DateTimeOffset UpdateDate { get; set; }
		public string InsertUser { get; set; }
		public string UpdateUser { get; set; }	
	}
}
