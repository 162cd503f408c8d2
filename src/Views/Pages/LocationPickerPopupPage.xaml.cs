/*
 * Shows a location picker as a popup: PickAsync builds the page and pushes it onto the popup
 * stack, and the constructor hands the current selection and callback to the view model. Typing in
 * the search bar filters the view model's list after a pause.
 */
using System;
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using MitaDex.ViewModels;
using Rg.Plugins.Popup.Contracts;
using System.Threading.Tasks;
using MitaDex.Views.Pages.Bases;
using Xamarin.Forms.Xaml;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPickerPopupPage : BaseLocationPickerPage
    {
        public LocationPickerPopupPage(string selectedId, Action<Location> selectedCallback, bool isFilter)
        {
            // Only when not picking a filter, and only if a company location is stored.
            if (!isFilter && !string.IsNullOrEmpty(AppSettingsHelper.UserCompanyLocationId))
                ViewModel.StartingLocationId = AppSettingsHelper.UserCompanyLocationId;
            InitializeComponent();

            ViewModel.SelectedId = selectedId;
            ViewModel.SelectedCallback = selectedCallback;
        }

        public static async Task PickAsync(string selectedId, Action<Location> selectedCallback, bool isFilter)
        {
            var page = new LocationPickerPopupPage(selectedId, selectedCallback, isFilter);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);
        }

        /// <summary>
        /// Shared by every pending search task, so later keystrokes overwrite it.
        /// </summary>
        private string searchText { get; set; }
        private void CustomSearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Task.Run(async () =>
            {
                searchText = ViewModel.SearchText;
                await Task.Delay(2000);
                // Filters only if no later keystroke replaced searchText during the two-second
                // wait: typing "a" then "ab" leaves "ab" stored, so the "a" task skips.
                if (e.NewTextValue == searchText)
                {
                    if (!ViewModel.IsBusy)
                        ViewModel.Filter();
                }
            });
        }
    }
}
