/*
 * Transfers a file as four strings: identifier, stream, format and value.
 */
namespace MitaDex.Data.DTOs
{

	public class FileDto
	{
		public string Id { get; set; }
		public string Stream { get; set; }
		public string Format { get; set; }
		public string Value { get; set; }
	}
}
