using System;
using System.Collections.Generic;

namespace MitaDex.Data.DTOs
{

	/// <summary>
	/// Sign-in reply. The token is usable only when Authenticated is true.
	/// </summary>
	public class SignInResultDTO
	{
		public string AccessToken { get; set; }

		public bool Authenticated { get; set; }
		
		/// <summary>
		/// When true client must informa the phoneNumber to receive authentication code.
		/// After that, client must call LoginValidation endpoint with PhoneNumber and Code.
		/// </summary>
		public bool RequiresValidation { get; set; }

		/// <summary>
		/// Required phonenumber to receive validation code on LoginValidation method.  
		/// </summary>
		public string PhoneNumber { get; set; }

		/// <summary>
		/// Required tenant to call server. 
		/// </summary>
		public string TenantId { get; set; }
		
		/// <summary>
		/// Created and Expiration bound the token's lifetime; null when not issued.
		/// </summary>
		public DateTime? Created { get; set; }
		public DateTime? Expiration { get; set; }
		/// <summary>
		/// Profiles convert to local rows through the implicit UserProfile operator.
		/// </summary>
		public List<UserProfileDTO> Profiles { get; set; }
		public SignInUserDTO User { get; set; }
		public List<ClaimDTO> Claims { get; set; }
	}
}
