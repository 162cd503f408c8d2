// Stand-in for Acr.UserDialogs (not served by any registry): alerts, loading and toasts appear on
// the phone's screen.
using System;
using System.Threading.Tasks;
using StandIns;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType { Black }

    public enum ToastPosition { Bottom }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }

        public string Message { get; }

        public Color BackgroundColor { get; set; }

        public ToastPosition Position { get; set; }
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);

        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        IDisposable Toast(ToastConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new PhoneDialogs();

        private class PhoneDialogs : IUserDialogs
        {
            /// <summary>
            /// Completes as soon as the text is printed, unlike Acr.UserDialogs, whose task ends
            /// only when the alert is dismissed.
            /// </summary>
            public Task AlertAsync(string message, string title = null, string okText = null)
            {
                Handset.Show($"[alert] {title}{(title == null ? "" : ": ")}{message} [{okText ?? "OK"}]");
                return Task.CompletedTask;
            }

            /// <summary>
            /// maskType is ignored here.
            /// </summary>
            public void ShowLoading(string title = null, MaskType? maskType = null) => Handset.Loading = title ?? "";

            public void HideLoading() => Handset.Loading = null;

            public IDisposable Toast(ToastConfig config)
            {
                Handset.Show($"[toast] {config.Message}");
                // Returns null, unlike Acr.UserDialogs, whose Toast returns an IDisposable that
                // hides the toast.
                return null;
            }
        }
    }
}
