/*
 * Applies the user's saved language to the translation resources, registers the pushed page routes
 * and handles two flyout menu actions. The sign-out action clears the stored auth token and
 * navigates to the login route. The forced-sync action runs only with internet access: it uploads
 * local data, syncs the local tables and refreshes the shared "lastSync" resource string.
 */
using MitaDex.Helpers;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.Views.Pages;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MitaDex
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // The culture is set and cached resource sets released before InitializeComponent, so
            // strings read while the XAML loads come from the chosen language.
            Translation.Culture = CultureInfo.CreateSpecificCulture(AppSettingsHelper.UserLanguage);
            Translation.ResourceManager.ReleaseAllResources();

            InitializeComponent();

            // Each page is registered under its type name, so GoToAsync(nameof(Page)) can reach
            // it.
            Routing.RegisterRoute(nameof(ActivitiesPage), typeof(ActivitiesPage));
            Routing.RegisterRoute(nameof(LoadingPage), typeof(LoadingPage));
            Routing.RegisterRoute(nameof(FavoritesPage), typeof(FavoritesPage));
            Routing.RegisterRoute(nameof(HistoryPage), typeof(HistoryPage));
            Routing.RegisterRoute(nameof(FormTaskAnswerPage), typeof(FormTaskAnswerPage));
            Routing.RegisterRoute(nameof(FilterPage), typeof(FilterPage));
            Routing.RegisterRoute(nameof(FormPage), typeof(FormPage));
            Routing.RegisterRoute(nameof(FormAdHocsPage), typeof(FormAdHocsPage));
        }

        private async void OnMenuItemClicked(object sender, EventArgs e)
        {
            // The pushed pages are cleared before the token is wiped and the absolute login route
            // replaces the current page.
            await Shell.Current.Navigation.PopToRootAsync();

            AppSettingsHelper.AuthToken = string.Empty;

            await Shell.Current.GoToAsync("//LoginPage");

            Shell.Current.FlyoutIsPresented = false;
        }

        private async void OnForcedSyncItemClicked(object sender, EventArgs e)
        {
            // Any network state other than full internet access, such as a local-only connection,
            // goes to the warning branch.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                Shell.Current.FlyoutIsPresented = false;

                DialogService.ShowLoading(Translation.SyncData + Translation.Ellipsis);

                AppSettingsHelper.LastSyncDownload = DateTime.MinValue;
                await SyncService.SendDataToServerAsync(true);

                await SyncService.SyncLocalTablesAsync();

                // LastSyncDownload is read after both sync calls, so the label shows the value
                // they leave behind.
                Application.Current.Resources["lastSync"] = Translation.LastSync + " " + Tools.getTimeFromTimezone(AppSettingsHelper.LastSyncDownload).ToString("dd/MM/yyyy HH:mm:ss");

                DialogService.HideLoading();
            }
            else
            {
                Shell.Current.FlyoutIsPresented = false;
                DialogService.AlertAsync(Translation.ErrorNetwork, Translation.Warning, Translation.Ok);
            }
        }
    }
}
