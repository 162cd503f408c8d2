using System;

namespace MitaDex.Data.DTOs
{

	/// <summary>
	/// object used to transfer data between mobile app and server
	/// </summary>
	public abstract class BaseEntityDTO 
	{
		/// <summary>
		/// Ids travel as strings; entity conversions parse them into Guids.
		/// </summary>
		public string Id { get; set; }
		public bool IsDeleted { get; set; }
		public DateTimeOffset InsertDate { get; set; }
		public DateTimeOffset UpdateDate { get; set; }
		public string InsertUser { get; set; }
		public string UpdateUser { get; set; }

	}
}
