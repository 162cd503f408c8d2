/*
 * Carries the signed-in user's identity and contact details. User's implicit conversion copies
 * every field here except Document, because User has no matching property.
 */
namespace MitaDex.Data.DTOs
{

	/// <summary>
	/// identifier of user
	/// </summary>
	public class SignInUserDTO
	{
		public string Id { get; set; }

		public string UserName { get; set; }
		
		public string Name { get; set; }
		
		public string Document { get; set; }
		
		public string PhoneNumber { get; set; }
		
		public string Email { get; set; }
		public string LanguageId { get; set; }
		public string LocationId { get; set; }
		public string CompanyLocationId { get; set; }
	}
}
