// Stand-in for Microsoft.AppCenter, .Analytics and .Crashes (the service is not reached from here):
// events and errors are written to appcenter.log in the app's data folder, where a person can read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// The library's LogLevel has more levels than Verbose.
    /// </summary>
    public enum LogLevel { Verbose }

    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; }

        /// <summary>
        /// appSecret is ignored here, while the real Start needs it to reach the service.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
            => Write("start " + string.Join(", ", services.Select(s => s.Name)));

        internal static void Write(string line)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            lock (typeof(AppCenter))
                File.AppendAllText(Path.Combine(folder, "appcenter.log"), $"{DateTime.UtcNow:o} {line}{Environment.NewLine}");
        }

        internal static string Format(IDictionary<string, string> properties)
            => properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => AppCenter.Write("event " + name + AppCenter.Format(properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => AppCenter.Write("error " + exception + AppCenter.Format(properties));
    }
}
