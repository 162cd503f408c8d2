/*
 * Runs once when the app starts on the loading route. It creates the local database and its
 * tables, resets the stored username, password and tenant to empty strings, and then routes the
 * user. A stored token goes to a sync and the dashboard if it is not expired, or if it is expired
 * and CheckConnectivity returns false. Every other case goes to the login page. OnFirstAppearance
 * catches errors, traces them and shows an alert.
 */
using MitaDex.Data.Repositories;
using MitaDex.Helpers;
using MitaDex.Models;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.Views.Pages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MitaDex.ViewModels.Pages
{
    public class LoadingViewModel : BaseViewModel
    {
        public LoadingViewModel()
        {
        }

        public override async void OnFirstAppearance()
        {
            try
            {
                await LoadData();
            }
            catch (Exception ex)
            {
                DialogService.AlertAsync(Translation.ErrorMessage, Translation.Warning, Translation.Ok);
                App.Trace(ex.StackTrace);
            }
        }

        public override void OnHasAppeared()
        {
        }

        public override void OnHasDisappeared()
        {
        }

        public async Task LoadData()
        {
            // The method acts only when the shell's current item is the loading route; otherwise
            // it does nothing.
            if(Shell.Current.CurrentItem.Route=="loading")
            {
                string token = AppSettingsHelper.AuthToken;

                App.Database = new Database();
                await App.Database.CreateTablesAsync();

                // Removing and then re-adding sets each key to an empty string, whether or not the
                // key existed.
                if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("username"))
                    Xamarin.Forms.Application.Current.Properties.Add("username", "");
                else
                {
                    Xamarin.Forms.Application.Current.Properties.Remove("username");
                    Xamarin.Forms.Application.Current.Properties.Add("username", "");
                }

                if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("password"))
                    Xamarin.Forms.Application.Current.Properties.Add("password", "");
                else
                {
                    Xamarin.Forms.Application.Current.Properties.Remove("password");
                    Xamarin.Forms.Application.Current.Properties.Add("password", "");
                }

                if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("tenant"))
                    Xamarin.Forms.Application.Current.Properties.Add("tenant", "");
                else
                {
                    Xamarin.Forms.Application.Current.Properties.Remove("tenant");
                    Xamarin.Forms.Application.Current.Properties.Add("tenant", "");
                }

                // Because of short-circuit evaluation, connectivity is checked only when a token
                // exists and is expired.
                if (!String.IsNullOrEmpty(token) && (!token.IsTokenExpired() || !await ApiHelper.CheckConnectivity()))
                {
                    // InSync marks a sync in progress; if it is already set, the method returns
                    // without syncing or navigating. The culture is applied and cached resources
                    // are released first, so translated strings load in the user's language.
                    if (!AppSettingsHelper.InSync)
                    {
                        Resources.Translation.Culture = CultureInfo.CreateSpecificCulture(AppSettingsHelper.UserLanguage);
                        Resources.Translation.ResourceManager.ReleaseAllResources();
                        AppSettingsHelper.InSync = true;
                        // Local changes are sent first, so the download does not overwrite them.
                        await SyncService.SendDataToServerAsync();
                        await SyncService.SyncLocalTablesAsync();
                        AppSettingsHelper.InSync = false;
                        await Shell.Current.GoToAsync($"///DashboardPage");
                    }
                    return;
                }
                else
                    await Shell.Current.GoToAsync($"///LoginPage");
            }
        }
    }
}
