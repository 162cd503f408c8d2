/*
 * Sets up the app when it is constructed: it clears the sync flag, loads the XAML, installs the
 * shell page, blanks the greeting resource and sets the theme colors. On start it builds a version
 * string and starts App Center analytics and crash reporting. The Trace overloads send events or
 * exceptions to App Center, tagged by GetProperties with the stored user name, UTC time, calling
 * file and member, and device details. Version is only set in OnStart, so reports sent earlier
 * carry a null AppVersion.
 */
using MitaDex.Data.Repositories;
using MitaDex.Helpers;
using MitaDex.Resources;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MitaDex
{
    public partial class App : Application
    {
        static Database database;
        public static string Version { get; set; }
        public static Database Database
        {
            get
            {
                return database;
            }
            set
            {
                database = value;
            }
        }

        public App()
        {
            AppSettingsHelper.InSync = false;

            InitializeComponent();

            MainPage = new AppShell();

            // Starts the greeting resource as an empty string, so it exists before anything reads
            // it.
            Current.Resources["helloUser"] = "";

            // SetTheme reads the Primary resource, so it must run after InitializeComponent has
            // loaded the app resources.
            SetTheme();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Yields "VersionString (BuildString) ENVIRONMENT"; for example, version 1.2 and build
            // 34 give "1.2 (34) " followed by the environment constant.
            Version = String.Format(@"{0} ({1}) {2}", AppInfo.VersionString, AppInfo.BuildString, Constants.ENVIRONMENT);
          
            try
            {
                AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;
                // The key string holds one key per platform, and App Center uses the key for the
                // platform it is running on.
                AppCenter.Start("android=" + Constants.APPCENTER_DROID + ";" +
                                  "ios=" + Constants.APPCENTER_IOS + ";",
                                   typeof(Analytics), typeof(Crashes));
            }
            catch (Exception ex)
            {
                // A startup failure is only logged as an analytics event and does not stop the
                // app.
                App.Trace(ex.ToString());
            }

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        static void SetTheme()
        {
            Current.Resources["shellBackgroundColor"] = Color.White;
            Current.Resources["textColor"] = Color.Black;
            Current.Resources["textColorHeader"] = Color.White;
            // Throws if Primary is missing or is not a Color.
            Current.Resources["headerMenuColor"] = (Color)Current.Resources["Primary"];
        }

        #region Trace
        /// <summary>
        /// Security Trace for user that login
        /// </summary>
        /// <param name="eventStr">string</param>
        /// <param name="memberName">string</param>
        /// <param name="sourceFilePath">string</param>
        public static void Trace(string eventStr, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "")
        {
            // The compiler fills memberName and sourceFilePath from the calling site, so callers
            // pass only the event text.
            var properties = GetProperties(sourceFilePath: sourceFilePath, memberName: memberName);   

            Trace(eventStr, properties);

        }

        public static void Trace(string eventStr, Dictionary<string, string> properties)
        {
            Analytics.TrackEvent(eventStr, properties);
        }

        public static void Trace(Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "")
        {
            var properties = GetProperties(sourceFilePath: sourceFilePath, memberName: memberName);     
            
            Crashes.TrackError(ex, properties);

        }

        public static Dictionary<string, string> GetProperties(string sourceFilePath = "",
                                                                     string memberName = "")
        {
            try
            {
                // User is null when no username property is stored, and Date is UTC in 24-hour
                // yyyy-MM-dd HH:mm:ss form.
                return new Dictionary<string, string>
                    {
                      { "User", Application.Current.Properties.ContainsKey("username") ? Application.Current.Properties["username"]?.ToString() : null },
                      { "Date", DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") },
                      { "File", sourceFilePath },
                      { "Method", memberName },
                      { "AppID", AppInfo.Name },
                      { "AppVersion", Version },
                      { "Platform", Device.RuntimePlatform },
                      { "Manufacturer", DeviceInfo.Manufacturer },
                      { "Model", DeviceInfo.Model },
                      { "OSVersion", DeviceInfo.Version.ToString() }
                    };
            }
            catch (Exception)
            {
                // Any failure while building the dictionary yields null, so the event or error is
                // sent without properties.
                return null;
            }
        }

        #endregion
    }
}
