/*
 * Shared base for page view models. It holds busy, title, indicator and protection-cover flags
 * that notify the view, checks network access, and runs the appearance lifecycle. Pages call
 * OnAppearing and OnDisappearing. OnAppearing always runs OnHasAppeared and runs OnFirstAppearance
 * only while HasAppeared is false. Because OnDisappearing resets that flag, OnFirstAppearance runs
 * again after every disappearance.
 */
using MitaDex.Models;
using MitaDex.Resources;
using MitaDex.Services;
using System;
using System.Threading.Tasks;
using MitaDex.Helpers;
using Xamarin.Essentials;

namespace MitaDex.ViewModels.Pages
{
	public abstract class BaseViewModel : ObservableObject
	{
        /// <summary>
        /// One static alert setup with translated Cancel and Ok texts, shared by all view models.
        /// </summary>
        public static readonly UserDialogAlert dialog = new UserDialogAlert
        {
            CancelButtonText = Translation.Cancel,
            ConfirmButtonText = Translation.Ok
        };

        public event EventHandler<UserDialogAnswer> UserDialogAnswered;
        string title = string.Empty;
        bool hasAppeared;
        bool isBusy;
        bool reload;
        bool showActivityIndicator;
        bool showProtectionCover;

        public abstract void OnFirstAppearance();

        public bool HasAppeared
        {
            get => hasAppeared;
            set => SetProperty(ref hasAppeared, value);
        }

        public async Task<bool> HasInternetAccess()
        {
            // The && short-circuits, so the awaited ApiHelper check only runs when the device
            // reports internet access.
            return Connectivity.NetworkAccess == NetworkAccess.Internet && await ApiHelper.CheckConnectivity();
        }
        public bool HasInternetAccessWifi()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet && ApiHelper.CheckConnectivityWifi();
        }

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public bool Reload
        {
            get => reload;
            // The reload field is set without a notification, and the same value is copied into
            // IsBusy, which does notify.
            set
            {
                reload = value;
                IsBusy = value;
            }
        }


        public bool ShowActivityIndicator
        {
            get => showActivityIndicator;
            set => SetProperty(ref showActivityIndicator, value);
        }

        public bool ShowProtectionCover
        {
            get => showProtectionCover;
            set => SetProperty(ref showProtectionCover, value);
        }

        public void UserDialogAnswer(UserDialogAnswer userAnswer)
        {
            // The protection cover follows the user's Ok choice before subscribers hear of the
            // answer.
            ShowProtectionCover = userAnswer.Ok;
            UserDialogAnswered?.Invoke(this, userAnswer);
        }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public abstract void OnHasAppeared();

        public abstract void OnHasDisappeared();

        public void OnAppearing()
        {
            OnHasAppeared();

            if (!HasAppeared)
                OnFirstAppearance();

            // The field is set directly, so no PropertyChanged is raised for HasAppeared.
            hasAppeared = true;
        }

        public void OnDisappearing()
        {
            OnHasDisappeared();
            hasAppeared = false;
        }
    }
}
