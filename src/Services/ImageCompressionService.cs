using MitaDex.Services;
using SkiaSharp;
using Xamarin.Forms;

[assembly: Dependency(typeof(ImageCompressionService))]

namespace MitaDex.Services
{
    /// <summary>
    /// Re-encodes a picture as JPEG at the given quality. Data that is not a picture (a video, a
    /// document) is kept as it is.
    /// </summary>
    public class ImageCompressionService : IImageCompressionService
    {
        public byte[] CompressImage(byte[] imageData, int compressionPercentage)
        {
            using (var bitmap = SKBitmap.Decode(imageData))
            {
                if (bitmap == null)
                    return imageData;
                using (var image = SKImage.FromBitmap(bitmap))
                using (var jpeg = image.Encode(SKEncodedImageFormat.Jpeg, compressionPercentage))
                    return jpeg.ToArray();
            }
        }
    }
}
