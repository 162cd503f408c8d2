/*
 * Sends a file as an identifier paired with a string value.
 */
namespace MitaDex.Data.DTOs
{

	public class FileSendDto
	{
		public string Id { get; set; }
		public string Value { get; set; }
	}
}
