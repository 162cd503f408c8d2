/*
 * Pairs a property name with its value, both held as strings.
 */
namespace MitaDex.Data.DTOs
{

	public class PropertiesDto
	{
		public string Prop { get; set; }
		public string Value { get; set; }
	}
}
