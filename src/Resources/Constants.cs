using System;
using System.IO;

namespace MitaDex.Resources
{
    public static class Constants
    {
        /// <summary>
        /// The local SQLite file, in the app's data folder (the user's local application data).
        /// </summary>
        public static string DatabasePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MitaDex.db3");

        /// <summary>
        /// The company server's base address; MITADEX_API_URL points it elsewhere.
        /// </summary>
        public static string ApiUrl => Environment.GetEnvironmentVariable("MITADEX_API_URL") ?? "http://127.0.0.1:5080/";

        public const string ENVIRONMENT = "Dev";

        public const string APPCENTER_DROID = "";

        public const string APPCENTER_IOS = "";
    }
}
