// Stand-in for Xamarin.Essentials' device calls (the served package throws on each of them here):
// network state comes from the phone, the launcher shows the address it opens, the GPS and the
// pickers ask the person at the phone's prompt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StandIns;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only None and Internet exist here; Xamarin.Essentials also has Unknown, Local and
    /// ConstrainedInternet.
    /// </summary>
    public enum NetworkAccess { None, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Handset.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class AppInfo
    {
        private static Version AppVersion => Application.Current?.GetType().Assembly.GetName().Version ?? new Version(1, 0);

        public static string Name => Application.Current?.GetType().Assembly.GetName().Name;

        public static string VersionString => AppVersion.ToString(3);

        public static string BuildString => AppVersion.Revision.ToString(CultureInfo.InvariantCulture);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Manufacturer and Model are fixed texts here; Xamarin.Essentials reads them from the
        /// device.
        /// </summary>
        public static string Manufacturer => "stand-in";

        public static string Model => "console phone";

        public static Version Version => Environment.OSVersion.Version;
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Handset.Show($"[launcher opens] {uri}");
            return Task.CompletedTask;
        }
    }

    public enum GeolocationAccuracy { High }

    public class GeolocationRequest
    {
        /// <summary>
        /// Accuracy and timeout are dropped, so GetLocationAsync here never times out; it also
        /// ignores its cancellation token.
        /// </summary>
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The coordinates the person types, "latitude;longitude"; null when cancelled.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancellationToken)
        {
            var answer = Handset.Ask("GPS: latitude;longitude")?.Split(';');
            return Task.FromResult(answer?.Length == 2
                ? new Location { Latitude = double.Parse(answer[0], CultureInfo.InvariantCulture), Longitude = double.Parse(answer[1], CultureInfo.InvariantCulture) }
                : null);
        }
    }

    public class FilePickerFileType
    {
        public static readonly FilePickerFileType Images = new FilePickerFileType();

        public static readonly FilePickerFileType Videos = new FilePickerFileType();
    }

    public class PickOptions
    {
        /// <summary>
        /// FileTypes is never read here, so any path is accepted; Xamarin.Essentials limits the
        /// picker to those file types.
        /// </summary>
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = fullPath; }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
            => Task.FromResult(Paths("Pick a file: its path").FirstOrDefault());

        /// <summary>Null when the person cancels.</summary>
        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var files = Paths("Pick files: their paths, separated by ';'");
            return Task.FromResult(files.Count == 0 ? null : files.AsEnumerable());
        }

        internal static List<FileResult> Paths(string question)
            => (Handset.Ask(question) ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(path => new FileResult(path)).ToList();
    }

    public static class MediaPicker
    {
        /// <summary>
        /// Always true here; Xamarin.Essentials reports whether the device can capture.
        /// </summary>
        public static bool IsCaptureSupported => true;

        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(FilePicker.Paths("Camera: the path of the photo taken").FirstOrDefault());

        public static Task<FileResult> CaptureVideoAsync() => Task.FromResult(FilePicker.Paths("Camera: the path of the video taken").FirstOrDefault());
    }
}
