/*
 * Drives the dashboard page: the constructor writes the greeting and last-sync text into the
 * application resource dictionary, and the commands navigate by Shell route, open the new-activity
 * modal page, or run a sync with the server when the device has internet. After a sync the
 * last-sync text is rebuilt so the page shows the new time.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.Repositories;
using MitaDex.Enumerators;
using MitaDex.Helpers;
using MitaDex.Models;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using MitaDex.Views.Pages;
using System;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MitaDex.ViewModels.Pages
{
    public class DashboardViewModel : BaseViewModel
    {
        private bool _isProd = true;
        public bool IsProd { get => _isProd; set => SetProperty(ref _isProd, value); }
        private string _helloUser;
        public string HelloUser { get => _helloUser; set => SetProperty(ref _helloUser, value); }
        public Command NavigateToCommand { get; }
        public Command NewActivityCommand { get; }
        public Command SyncCommand { get; }

        public DashboardViewModel()
        {
            // Both strings go to Application.Current.Resources under the keys helloUser and
            // lastSync, not to the HelloUser property; the time passes through
            // Tools.getTimeFromTimezone and is shown as dd/MM/yyyy HH:mm:ss.
            Application.Current.Resources["helloUser"] = (Translation.Hello + ", " + AppSettingsHelper.Username);
            Application.Current.Resources["lastSync"] = Translation.LastSync + " " + Tools.getTimeFromTimezone(AppSettingsHelper.LastSyncDownload).ToString("dd/MM/yyyy HH:mm:ss");
            NavigateToCommand = new Command<string>(async (string path) =>
            {
                // A null or empty route is ignored; a route that Shell fails to navigate to
                // throws, and the exception is turned into a fixed alert.
                if (!string.IsNullOrEmpty(path))
                {
                    try
                    {
                        await Shell.Current.GoToAsync(path);
                    }
                    catch (Exception)
                    {
                        DialogService.AlertAsync("Comando ainda não implementado", Translation.Attention, Translation.Ok);
                    }
                }
            });

            NewActivityCommand = new Command(OnNewActivityClicked);
            SyncCommand = new Command(OnSyncItemClicked);
        }

        private void OnNewActivityClicked()
        {
            // The loading dialog is opened here and not closed in this method; the modal push is
            // not awaited.
            DialogService.ShowLoading();

            Shell.Current.Navigation.PushModalAsync(new FormAdHocsPage());
        }

        private async void OnSyncItemClicked()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                Shell.Current.FlyoutIsPresented = false;
                DialogService.ShowLoading(Translation.SyncData + Translation.Ellipsis);
                // Local data is sent first and the local tables are synced second, each awaited in
                // turn before the last-sync text is rebuilt from the stored time.
                await SyncService.SendDataToServerAsync(false);
                await SyncService.SyncLocalTablesAsync();
                Application.Current.Resources["lastSync"] = Translation.LastSync + " " + Tools.getTimeFromTimezone(AppSettingsHelper.LastSyncDownload).ToString("dd/MM/yyyy HH:mm:ss");
                DialogService.HideLoading();
            }
            else
            {
                // Without internet only the flyout is closed and a network warning is shown;
                // nothing is sent.
                Shell.Current.FlyoutIsPresented = false;
                DialogService.AlertAsync(Translation.ErrorNetwork, Translation.Warning, Translation.Ok);
            }

        }
        public override void OnFirstAppearance()
        {

        }     
        public override void OnHasAppeared()
        {
            // Closes any Acr.UserDialogs loading dialog each time the page appears.
            UserDialogs.Instance.HideLoading();
        }

        public override void OnHasDisappeared()
        {
        }
    }
}
