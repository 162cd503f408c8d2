using MitaDex.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Resource = MitaDex.Resources;

namespace MitaDex.Helpers
{
    public static class ImageConverterHelper
    {
        /// <summary>
        /// Reads the whole picked file into memory and returns it as base64. On any failure the
        /// alert is started without awaiting it, and null is returned.
        /// </summary>
        public async static Task<string> ConvertToBase64(FileResult data)
        {
            try
            {
                using var stream = await data.OpenReadAsync();
                // The buffer is sized from the stream length, so the stream must report one, and
                // the cast assumes it fits in an int. It is read until full, as a read may return
                // fewer bytes.
                var buffer = new byte[stream.Length];

                await stream.ReadExactlyAsync(buffer, 0, (int)stream.Length);

                return Convert.ToBase64String(buffer);
            }
            catch (Exception)
            {
                DialogService.AlertAsync(Resource.Translation.MessageErrorImage);
                return null;
            }
        }

        /// <summary>
        /// Reads from the stream's current position for Length bytes. The stream is not disposed
        /// here; the caller keeps ownership.
        /// </summary>
        public async static Task<string> ConvertToBase64(Stream data)
        {
            try
            {
                var buffer = new byte[data.Length];

                await data.ReadExactlyAsync(buffer, 0, (int)data.Length);

                return Convert.ToBase64String(buffer);
            }
            catch (Exception)
            {
                DialogService.AlertAsync(Resource.Translation.MessageErrorImage);
                return null;
            }
        }
    }
}
