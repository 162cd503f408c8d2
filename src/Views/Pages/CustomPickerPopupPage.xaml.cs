/*
 * Shows a searchable picker as an animated popup: PickAsync builds the page, which hands the
 * items, preselected id and selection callback to its view model. Search typing is debounced, so
 * filtering runs only once input pauses.
 */
using MitaDex.Models;
using MitaDex.ViewModels.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPickerPopupPage : MitaDex.Views.Pages.Bases.BaseCustomPickerPage
    {
        /// <summary>
        /// Holds the latest search text; each keystroke's background task overwrites it.
        /// </summary>
        string searchText { get; set; }
        public CustomPickerPopupPage(string selectedId, Action<PickerItem> selectedCallback, Action clearCallback, List<PickerItem> ItemsSource)
        {
            InitializeComponent();

            ViewModel.ItemsSource = ItemsSource;
            ViewModel.SelectedId = selectedId;
            ViewModel.SelectedCallback = selectedCallback;
        }

        public static async Task PickAsync(string selectedId, Action<PickerItem> selectedCallback, Action clearCallback, List<PickerItem> ItemsSource)
        {
            var page = new CustomPickerPopupPage(selectedId, selectedCallback, clearCallback, ItemsSource);

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
        }


        private void CustomSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Task.Run(async () =>
           {
               searchText = ViewModel.SearchText;
               // After two seconds, only the newest keystroke still matches: typing "a" then "ab"
               // quickly leaves searchText "ab", so only the "ab" task filters.
               await Task.Delay(2000);

               if (e.NewTextValue == searchText)
               {
                   // A busy view model drops this filter request rather than queuing it.
                   if (!ViewModel.IsBusy)
                       ViewModel.Filter();
               }

           });
        }
    }
}
