/*
 * Transfers an action with its code and the feature it belongs to.
 */
namespace MitaDex.Data.DTOs
{

	public class ActionDTO
	{
		public string Id { get; set; }
		
		public string Name { get; set; }
		public string Code { get; set; }
		public string FeatureId { get; set; }

		public virtual FeatureDTO Feature { get; set; }
	}
}
