using System;
using Xamarin.Essentials;

namespace MitaDex.Helpers
{
    /// <summary>
    /// Settings kept on the device between runs; each default is the value before the first sign-in.
    /// </summary>
    public static class AppSettingsHelper
    {
        public static Guid TenantIdDefault => Guid.Empty;

        public static string UserIdDefault => string.Empty;

        public static bool InSync
        {
            get => Preferences.Get(nameof(InSync), false);
            set => Preferences.Set(nameof(InSync), value);
        }

        public static string AuthToken
        {
            get => Preferences.Get(nameof(AuthToken), string.Empty);
            set => Preferences.Set(nameof(AuthToken), value);
        }

        public static string UserId
        {
            get => Preferences.Get(nameof(UserId), UserIdDefault);
            set => Preferences.Set(nameof(UserId), value);
        }

        public static Guid TenantId
        {
            get => Guid.Parse(Preferences.Get(nameof(TenantId), TenantIdDefault.ToString()));
            set => Preferences.Set(nameof(TenantId), value.ToString());
        }

        public static string Username
        {
            get => Preferences.Get(nameof(Username), string.Empty);
            set => Preferences.Set(nameof(Username), value);
        }

        public static string UserCompanyLocationId
        {
            get => Preferences.Get(nameof(UserCompanyLocationId), string.Empty);
            set => Preferences.Set(nameof(UserCompanyLocationId), value);
        }

        /// <summary>
        /// Kept as UTC, so its conversion to DateTimeOffset works in every time zone.
        /// </summary>
        public static DateTime LastSyncDownload
        {
            get => Preferences.Get(nameof(LastSyncDownload), DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));
            set => Preferences.Set(nameof(LastSyncDownload), DateTime.SpecifyKind(value, DateTimeKind.Utc));
        }

        public static DateTime LastSyncUpload
        {
            get => Preferences.Get(nameof(LastSyncUpload), DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));
            set => Preferences.Set(nameof(LastSyncUpload), DateTime.SpecifyKind(value, DateTimeKind.Utc));
        }

        /// <summary>
        /// The culture of the app's texts; Brazilian Portuguese until the user's language is known.
        /// </summary>
        public static string UserLanguage
        {
            get => Preferences.Get(nameof(UserLanguage), "pt-BR");
            set => Preferences.Set(nameof(UserLanguage), value);
        }
    }
}
