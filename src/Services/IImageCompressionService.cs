/*
 * Takes raw image bytes and a compression percentage, and returns the compressed bytes.
 */
using Xamarin.Forms;

namespace MitaDex.Services
{
	public interface IImageCompressionService
	{
		byte[] CompressImage(byte[] imageData, int compressionPercentage);
	}
}
