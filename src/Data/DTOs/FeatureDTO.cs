/*
 * Transfers a feature, its active flag and its actions; each ActionDTO can point back through
 * Feature.
 */
using System.Collections.Generic;

namespace MitaDex.Data.DTOs
{

	public class FeatureDTO
	{

		public virtual string Id { get; set; }
		
		public string Name { get; set; }
		public string Code { get; set; }
		public bool IsActive { get; set; }
		
		public List<ActionDTO> Actions { get; set; }
	}
}
