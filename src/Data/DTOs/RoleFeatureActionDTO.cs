/*
 * Links a role to an action through both ActionId and a nested ActionDTO.
 */
namespace MitaDex.Data.DTOs
{

	public class RoleFeatureActionDTO
	{
		public virtual string RoleId { get; set; }
		
		public string ActionId { get; set; }

		public virtual ActionDTO Action { get; set; }
	}
}
