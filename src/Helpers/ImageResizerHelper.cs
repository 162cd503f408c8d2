/*
 * Compresses images given as Base64 text or raw bytes through a platform compression service and
 * returns the result as Base64 text. The service is resolved once from the Xamarin.Forms
 * DependencyService in the static constructor and shared by both overloads. Any failure, including
 * invalid Base64, shows an error alert and yields null.
 */
using System;
using Xamarin.Forms;
using MitaDex.Services;
using Resource = MitaDex.Resources;

namespace MitaDex.Helpers
{
    public static class ImageResizerHelper
    {
        static IImageCompressionService _compress;

        static ImageResizerHelper()
        {
            _compress = DependencyService.Get<IImageCompressionService>();
        }

        public static string ResizeImage(string imageBase64)
        {
            try
            {
                var imageInBytes = Convert.FromBase64String(imageBase64);
                // Both overloads pass the same value 80 to the compressor.
                var compressed = _compress.CompressImage(imageInBytes, 80);

                return Convert.ToBase64String(compressed);
            }
            catch (Exception)
            {
                DialogService.AlertAsync(Resource.Translation.MessageErrorImage);
                return null;
            }
        }

        public static string ResizeImage(byte[] buffer)
        {
            try
            {
                var compressed = _compress.CompressImage(buffer, 80);

                return Convert.ToBase64String(compressed);
            }
            catch (Exception)
            {
                DialogService.AlertAsync(Resource.Translation.MessageErrorImage);
                return null;
            }
        }
    }
}
