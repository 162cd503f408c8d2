/*
 * Wraps the shared Acr.UserDialogs instance in static helpers for a blocking loading overlay,
 * modal alerts and colored toasts at the bottom of the screen. Alerts, showing loading and hiding
 * loading are posted to the main thread, so callers on background tasks can use them. Alerts and
 * toasts close any open loading overlay first. A null message falls back to a translated default
 * text.
 */
using Xamarin.Forms;
using Acr.UserDialogs;
using MitaDex.Resources;
using Microsoft.AppCenter.Crashes;

namespace MitaDex.Services
{
    public static class DialogService
    {
        /// <summary>
        /// Captured once, when the class is first used, and shared by every helper below.
        /// </summary>
        private static readonly IUserDialogs _instance = UserDialogs.Instance;

        public static void AlertAsync(string message, string title = null, string okText = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _instance.HideLoading();
                // The returned task is not awaited, so the method returns before the user
                // dismisses the alert.
                _instance.AlertAsync(message, title, okText);
            });
        }

        public static void HideLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _instance.HideLoading();
            });
        }

        public static void ShowLoading(string message = null)
        {
            if (message == null)
                message = Translation.LoadingData;

            Device.BeginInvokeOnMainThread(() =>
            {
                _instance.ShowLoading(message, MaskType.Black);
            });
        }

        public static void ShowError(string message = null)
        {
            HideLoading();

            if (message == null)
                message = Translation.ErrorMessage;

            // The color is looked up in the application resources; the "ErrorColor" key must exist
            // and hold a Color, or the lookup or the cast throws.
            _instance.Toast(new ToastConfig(message)
            {
                BackgroundColor = (Color)Application.Current.Resources["ErrorColor"],
                Position = ToastPosition.Bottom,
            });
        }

        public static void ShowSuccess(string message = null)
        {
            HideLoading();

            if (message == null)
                message = Translation.SuccessMessage;

            // Same lookup rule as in ShowError, here for the "SuccessColor" key.
            _instance.Toast(new ToastConfig(message)
            {
                BackgroundColor = (Color)Application.Current.Resources["SuccessColor"],
                Position = ToastPosition.Bottom
            });
        }
    }
}
