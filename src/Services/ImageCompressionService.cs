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
            // SKBitmap.Decode throws for data that no codec reads; SKCodec.Create returns null.
            using (var codec = SKCodec.Create(new SKMemoryStream(imageData)))
            using (var bitmap = codec == null ? null : SKBitmap.Decode(codec))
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
