/*
 * A mutable offset and length pair describing a span, with no range checks.
 */
namespace MitaDex.Helpers
{
    public interface IRange
	{
		int offset { get; set; }

		int length { get; set; }
	}
}
