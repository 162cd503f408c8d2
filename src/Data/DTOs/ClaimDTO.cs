/*
 * Transfers one claim: its type, value, value type, both issuers and a string-to-string property
 * map.
 */
using System.Collections.Generic;

namespace MitaDex.Data.DTOs
{

	public class ClaimDTO
	{
		public string Type { get; set; }

		public IDictionary<string, string> Properties { get; set; }

		public string OriginalIssuer { get; set; }

		public string Issuer { get; set; }

		public string ValueType { get; set; }

		public string Value { get; set; }
	}
}
