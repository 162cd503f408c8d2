// Stand-in for Rg.Plugins.Popup (not served by any registry): a popup is a ContentPage kept on a
// stack over the current page, which stays where it is; each popup gets its own Appearing and
// Disappearing.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Stack();

        private class Stack : IPopupNavigation
        {
            private readonly List<PopupPage> _pages = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => _pages;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                _pages.Add(page);
                page.Parent = Application.Current;
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (_pages.Count > 0)
                {
                    var page = _pages[_pages.Count - 1];
                    _pages.RemoveAt(_pages.Count - 1);
                    page.SendDisappearing();
                    page.Parent = null;
                }
                return Task.CompletedTask;
            }
        }
    }
}
