/*
 * Backs a popup picker: a caller fills ItemsSource and SelectedCallback, the first appearance
 * copies ItemsSource into the shown Items, Filter narrows Items by SearchText, and Select hands
 * the chosen item to the callback and closes the popup. Items is replaced with a new collection on
 * every load or filter rather than changed in place.
 */
using MitaDex.Models;
using MitaDex.Resources;
using MitaDex.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MitaDex.ViewModels.Pages
{
    public class CustomPickerViewModel : BaseViewModel
    {
        private string _selectedId;
        private Action<PickerItem> _selectedCallback;
        private PickerItem _selectedItem;
        private string _startingLocationId;

        public string SelectedId { get => _selectedId; set => SetProperty(ref _selectedId, value); }
        public Action<PickerItem> SelectedCallback { get => _selectedCallback; set => SetProperty(ref _selectedCallback, value); }
        public List<PickerItem> _itemsSource = new List<PickerItem>();
        public ObservableCollection<PickerItem> _items = new ObservableCollection<PickerItem>();
        public List<PickerItem> ItemsSource { get => _itemsSource; set => SetProperty(ref _itemsSource, value); }
        public ObservableCollection<PickerItem> Items { get => _items; set => SetProperty(ref _items, value); }
        public PickerItem SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }
        public string StartingLocationId { get => _startingLocationId; set => SetProperty(ref _startingLocationId, value); }
        public string SearchText { get => _searchText; set => SetProperty(ref _searchText, value); }

        public ICommand GoBackCommand { get; private set; }
        public ICommand SelectCommand { get; private set; }
        private string _searchText = string.Empty;
        /// <summary>
        /// Starts true, so the first Filter call only clears it and leaves Items as loaded.
        /// </summary>
        private bool firstLoad = true;

        public CustomPickerViewModel()
        {
            GoBackCommand = new Command(() => GoBack());
            SelectCommand = new Command(() => Select());
        }

        /// <summary>
        /// Closes the topmost popup with animation; being async void, callers such as Select do not
        /// wait for the pop to finish.
        /// </summary>
        private async void GoBack()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void Select()
        {
            // With no SelectedItem an error dialog is shown and the popup stays open.
            if (SelectedItem == null)
                DialogService.ShowError(Translation.MustSelectLevel);
            else
            {
                // The callback gets the item before the popup is closed.
                SelectedCallback?.Invoke(SelectedItem);
                GoBack();
            }
        }

        /// <summary>
        /// Copies ItemsSource into a new Items collection, leaving Items as it is when ItemsSource
        /// is null, and then hides the loading dialog opened by OnFirstAppearance.
        /// </summary>
        async Task LoadDataAsync()
        {
            if (ItemsSource != null)
                Items = new ObservableCollection<PickerItem>(ItemsSource);

            DialogService.HideLoading();
        }

        public override void OnFirstAppearance()
        {
            // Runs on a pool thread: it shows the loading dialog, waits 200 ms, then loads, so
            // this method returns before the items are in place.
            Task.Run(async () =>
            {
                DialogService.ShowLoading(Translation.LoadingData);
                await Task.Delay(200);
                await LoadDataAsync();

            });
        }

        public void Filter()
        {
            // Skipped while IsBusy is set and on the very first call.
            if (!IsBusy && !firstLoad)
            {
                IsBusy = true;
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // Case-insensitive substring match on Name, always over the full ItemsSource.
                    // For example, "ab" keeps "Cabo"; an empty SearchText restores every item.
                    Items = new ObservableCollection<PickerItem>(ItemsSource.Where(i => i.Name.ToLower().Contains(SearchText.ToLower())));
                }
                else
                {
                    Items = new ObservableCollection<PickerItem>(ItemsSource);
                }

                IsBusy = false;
            }
            if (firstLoad)
                firstLoad = false;
        }

        public override void OnHasAppeared()
        {
        }

        public override void OnHasDisappeared()
        {
        }
    }
}
