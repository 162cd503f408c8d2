/*
 * Transfers a role, its active flag and default language, plus its RoleFeatureActionDTO links to
 * actions.
 */
using System.Collections.Generic;

namespace MitaDex.Data.DTOs
{

	public class RoleDTO
	{
		public virtual string Id { get; set; }
		public virtual string Name { get; set; }
		public virtual bool IsActive { get; set; }

		public string DefaultLanguageId { get; set; }

		public virtual List<RoleFeatureActionDTO> FeatureActions { get; set; }
	}
}
