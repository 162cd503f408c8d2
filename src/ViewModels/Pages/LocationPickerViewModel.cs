/*
 * Backs a popup for picking a location from a tree. On first appearance it loads, on a worker
 * task, either the whole tree of non-deleted locations or, when StartingLocationId is set, the
 * subtree under the user's company location wrapped in its path of ancestors. Filter rebuilds
 * Items from the search text and keeps each match together with its ancestors. SelectCommand hands
 * the chosen location to SelectedCallback and closes the popup. SelectedId and StartingLocationId
 * are read when loading, so they must be set before the popup appears.
 */
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using MitaDex.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.ViewModels.Pages
{
    public class LocationPickerViewModel : BaseViewModel
    {
        private string _selectedId;
        /// <summary>
        /// Receives the chosen location; with a null callback, selecting just closes the popup.
        /// </summary>
        private Action<Location> _selectedCallback;
        /// <summary>
        /// Items holds the tree roots that BuildLocationTree produces, and each rebuild replaces
        /// the whole list.
        /// </summary>
        public List<Location> _items = new List<Location>();
        private Location _selectedItem;
        private string _startingLocationId;

        public string SelectedId
        {
            get => _selectedId;
            set => SetProperty(ref _selectedId, value);
        }

        public Action<Location> SelectedCallback
        {
            get => _selectedCallback;
            set => SetProperty(ref _selectedCallback, value);
        }

        public List<Location> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public Location SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public string StartingLocationId
        {
            get => _startingLocationId;
            set => SetProperty(ref _startingLocationId, value);
        }

        private string _searchText = string.Empty;

        public string SearchText
        {
            get => _searchText;
            set { SetProperty(ref _searchText, value); }
        }

        public ICommand GoBackCommand { get; private set; }
        public ICommand SelectCommand { get; private set; }

        public LocationPickerViewModel()
        {
            GoBackCommand = new Command(() => GoBack());
            SelectCommand = new Command(() => Select());
        }

        private async void GoBack()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Without a selection an error is shown and the popup stays open; otherwise the callback
        /// runs first and then the popup is popped, without awaiting GoBack.
        /// </summary>
        private void Select()
        {
            if (SelectedItem == null)
                DialogService.ShowError(Resources.Translation.MustSelectLevel);
            else
            {
                SelectedCallback?.Invoke(SelectedItem);
                GoBack();
            }
        }

        private async Task LoadDataAsync()
        {


            List<Location> locations = new List<Location>();
            // Only whether StartingLocationId is null matters here: the subtree always starts at
            // AppSettingsHelper.UserCompanyLocationId, not at StartingLocationId's value.
            if (StartingLocationId == null)
            {
                locations = (await App.Database.Locations.GetAllAsync(l => l.IsDeleted == false)).ToList().BuildLocationTree();
            }
            else
            {
                var userLocation = await App.Database.Locations.GetAsync(AppSettingsHelper.UserCompanyLocationId);
                var parentList = QueryHelper.GetParentLocationCodes(userLocation);
                // Descendants are found by code prefix, so any code that starts with the user
                // location's code falls under it. Ancestors are the locations whose codes
                // GetParentLocationCodes returns. The user's children are built from this list,
                // and PathToRoot wraps the user location up to a single root.
                var locationList = await App.Database.Locations.GetAllAsync(l => (l.Code.StartsWith(userLocation.Code) || parentList.Contains(l.Code)) && l.IsDeleted == false);
                userLocation.Children = locationList.BuildLocationTree(userLocation.Id);
                var root = locationList.PathToRoot(userLocation);
                locations = new List<Location>() { root };
            }

            // The preset selection is looked up only among the top-level entries of the list, not
            // inside their children.
            if (SelectedId != null)
                SelectedItem = locations.FirstOrDefault(i => i.Id == SelectedId);

            Items = locations;
            DialogService.HideLoading();
        }

        public override void OnFirstAppearance()
        {
            // Loading runs on a worker task after the loading dialog has shown for 200 ms, and any
            // failure is traced and reported as an error.
            Task.Run(async () =>
            {
                DialogService.ShowLoading(Resources.Translation.LoadingLocations);
                await Task.Delay(200);
                try
                {
                    await LoadDataAsync();
                }
                catch (Exception ex)
                {
                    DialogService.ShowError(Resources.Translation.ErrorMessage);
                    App.Trace(ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// The first call to Filter only clears firstLoad and loads nothing. Later calls made while
        /// a filter is running are dropped, not queued.
        /// </summary>
        bool firstLoad = true;
        public async void Filter()
        {
            if (!IsBusy && !firstLoad)
            {
                IsBusy = true;

                List<Location> locations = new List<Location>();
                List<Location> locations_filter = new List<Location>();
                if (StartingLocationId == null)
                {
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        var allLocations = await App.Database.Locations.GetAllAsync(l => l.IsDeleted == false);
                        // Matching ignores case and skips locations without a name. For each
                        // match, the locations whose codes GetParentLocationCodes returns for it
                        // are added, so the match can sit under them in the built tree.
                        locations_filter = allLocations.Where(l => l.Name != null && l.Name.ToLower().Contains(SearchText.ToLower())).ToList();

                        List<Location> fullLocation = new List<Location>();
                        List<string> parentList = new List<string>();
                        foreach (Location location in locations_filter)
                        {
                            parentList = QueryHelper.GetParentLocationCodes(location);
                            fullLocation.AddRange(allLocations.Where(l => parentList.Contains(l.Code)));

                        }
                        // The matches join their ancestors, and each location is kept once, by
                        // code, also when it is both a match and the ancestor of another.
                        fullLocation.AddRange(locations_filter);
                        fullLocation = fullLocation.DistinctBy(l => l.Code).ToList();
                        locations = fullLocation.BuildLocationTree();
                    }

                    else
                    {
                        // Deleted locations stay out, as in LoadDataAsync.
                        locations = (await App.Database.Locations.GetAllAsync(l => l.IsDeleted == false)).ToList().BuildLocationTree();
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        var userLocation = await App.Database.Locations.GetAsync(AppSettingsHelper.UserCompanyLocationId);
                        var parentList = QueryHelper.GetParentLocationCodes(userLocation);
                        // With a starting location, the search covers only the user's subtree and
                        // its ancestors, so matches outside it are not shown; unlike the
                        // unfiltered view, this result is not wrapped by PathToRoot.
                        var allLocations = await App.Database.Locations.GetAllAsync(l => (l.Code.StartsWith(userLocation.Code) || parentList.Contains(l.Code)) && l.IsDeleted == false);

                        locations_filter = allLocations.Where(l => l.Name != null && l.Name.ToLower().Contains(SearchText.ToLower())).ToList();

                        List<Location> fullLocation = new List<Location>();
                        List<string> filter_parentList = new List<string>();
                        foreach (Location location in locations_filter)
                        {
                            filter_parentList = QueryHelper.GetParentLocationCodes(location);
                            fullLocation.AddRange(allLocations.Where(l => filter_parentList.Contains(l.Code)));

                        }
                        fullLocation.AddRange(locations_filter);
                        fullLocation = fullLocation.DistinctBy(l => l.Code).ToList();
                        locations = fullLocation.BuildLocationTree();
                    }

                    else
                    {
                        // With no search text, this rebuilds the same tree as LoadDataAsync.
                        var userLocation = await App.Database.Locations.GetAsync(AppSettingsHelper.UserCompanyLocationId);
                        var parentList = QueryHelper.GetParentLocationCodes(userLocation);
                        var locationList = await App.Database.Locations.GetAllAsync(l => (l.Code.StartsWith(userLocation.Code) || parentList.Contains(l.Code)) && l.IsDeleted == false);
                        userLocation.Children = locationList.BuildLocationTree(userLocation.Id);
                        var root = locationList.PathToRoot(userLocation);
                        locations = new List<Location>() { root };
                    }
                }

                if (SelectedId != null)
                    SelectedItem = locations.FirstOrDefault(i => i.Id == SelectedId);

                Items = locations;
                IsBusy = false;
            }
            // This runs on every call, including the ignored first one.
            if (firstLoad) firstLoad = false;
        }

        public override void OnHasAppeared()
        {
        }

        public override void OnHasDisappeared()
        {
        }
    }
}
