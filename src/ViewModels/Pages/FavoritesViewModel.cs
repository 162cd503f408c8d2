/*
 * Lists the forms the user has bookmarked, ten at a time: getFavorites reads the bookmark table,
 * queries the matching forms newest first for the current page, and appends them to
 * _favoritesStatic, from which Favorites is then built. LoadDataAsync resets to the first page and
 * LoadMoreCommand moves to the next; both check IsBusy so that only one load runs at a time. Each
 * entry's description is its form's location path, built by getDescription walking up parent
 * locations. PerformFilter narrows only the entries already loaded, while SearchText also limits
 * the database query on the next load.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.Repositories;
using MitaDex.Enumerators;
using MitaDex.Helpers;
using MitaDex.Models;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using MitaDex.Views.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;
using Location = MitaDex.Data.Entities.Location;

namespace MitaDex.ViewModels.Pages
{
    public class FavoritesViewModel : BaseViewModel
    {
        public bool _canLoadMore;
        public bool CanLoadMore { get => _canLoadMore; set => SetProperty(ref _canLoadMore, value); }
        public string LocationID { get; set; }
        public string StatusID { get; set; }
        private List<FavoriteViewModel> _favorites = new List<FavoriteViewModel>();
        public List<FavoriteViewModel> Favorites { get => _favorites; set => SetProperty(ref _favorites, value); }
        /// <summary>
        /// Every entry loaded so far across all pages; Favorites is built from it and PerformFilter
        /// searches it.
        /// </summary>
        private List<FavoriteViewModel> _favoritesStatic = new List<FavoriteViewModel>();
        private int pagesize = 10;
        private int currentPage = 0;
        /// <summary>
        /// Count of matching forms in the database, compared with Favorites to set CanLoadMore.
        /// </summary>
        private int TotalForms = 0;


        private bool _isProd = true;
        public bool IsProd { get => _isProd; set => SetProperty(ref _isProd, value); }
        private string _helloUser;
        public string HelloUser { get => _helloUser; set => SetProperty(ref _helloUser, value); }

        private string _searchText = string.Empty;
        public string SearchText { get => _searchText; set => SetProperty(ref _searchText, value); }

        public Command FilterCommand { get; }
        public Command LoadMoreCommand { get; }


        public FavoritesViewModel()
        {
            FilterCommand = new Command(OnFilterClicked);
            LoadMoreCommand = new Command(OnLoadMoreClicked);
        }

        private void OnFilterClicked(object obj)
        {           
            // Opens the filter page, passing the current LocationID and StatusID as query
            // parameters.
            Shell.Current.GoToAsync($"FilterPage?{nameof(LocationID)}={LocationID}&{nameof(StatusID)}={StatusID}", true);
        }

        public override async void OnFirstAppearance()
        {
            await LoadDataAsync();
        }

        public override void OnHasAppeared()
        {
        }

        public override void OnHasDisappeared()
        {
        }

        public async Task LoadDataAsync(string filter = "")
        {
            if (!IsBusy)
            {
                IsBusy = true;
                DialogService.ShowLoading();
                // A full reload drops both lists and starts again from the first page.
                currentPage = 0;
                // _favoritesStatic is checked too: a search in memory may have left Favorites
                // empty.
                if (Favorites.Count > 0 || _favoritesStatic.Count > 0)
                {
                    Favorites.Clear();
                    _favoritesStatic.Clear();
                }
                await getFavorites();
                DialogService.HideLoading();
                IsBusy = false;
            }            
        }

        private async void OnLoadMoreClicked(object obj)
        {
            if (!IsBusy) {
                DialogService.ShowLoading();
                IsBusy = true;

                // The page number goes up before the fetch, so the next ten forms are appended
                // after those already shown.
                currentPage++;
                await getFavorites();

                IsBusy = false;
                DialogService.HideLoading();
            }
        }

        public async Task getFavorites()
        {
            // All bookmarks are read on every call and reduced to form ids, which limit the form
            // query.
            var favorites = await App.Database.FormBookmarks.GetAllAsync();
            var favoritesIds = favorites.Select(e => e.FormId).ToList();

            if (_favoritesStatic == null)
            {
                _favoritesStatic = new List<FavoriteViewModel>();
            }

            var query = App.Database.Forms.AsQueryable();
            query = query.Where(e => favoritesIds.Contains(e.Id));

            // SearchText is matched case-insensitively as a substring of the form name.
            if(!string.IsNullOrEmpty(SearchText)) query = query.Where(a => a.Name.ToLower().Contains(SearchText.ToLower()));

                // The total is counted with the same filters as the page, so it covers every page.
                TotalForms = await query.CountAsync();

            // Sorted newest first before the page is cut. Example: page 2 skips 20 forms and takes
            // 10.
            var forms = await query.OrderByDescending(t => t.InsertDate).Skip(currentPage * pagesize).Take(pagesize).ToListAsync();

            foreach (var form in forms)
            {
                _favoritesStatic.Add(new FavoriteViewModel()
                {
                    FormId = form.Id,
                    Name = form.Name,
                    Description = await getDescription(form),
                });
            }

            // Favorites is reassigned from the whole accumulated list, not only from the page just
            // fetched.
            Favorites = Tools.Cast<List<FavoriteViewModel>>(_favoritesStatic);

            // Example: with 25 matching forms, Favorites has 10 after page 0 and CanLoadMore is
            // true; after page 2 it has 25 and CanLoadMore turns false.
            CanLoadMore = Favorites.Count < TotalForms;
        }

        /// <summary>
        /// Builds "parent | child" text upward from the form's location, naming at most two
        /// ancestors. Example: location C under B under A under R gives "A | B | C", and because A
        /// still has a parent the result becomes "... | A | B | C". A location with no parent
        /// returns just its own name.
        /// </summary>
        private async Task<string> getDescription(Form form)
        {
            // The location id is tried in upper case first, then in lower case if nothing is
            // found.
            Location formLocation = await App.Database.Locations.GetAsync(form.LocationId.ToString().ToUpper());

            if (formLocation == null)
                formLocation = await App.Database.Locations.GetAsync(form.LocationId.ToString().ToLower());

            if (formLocation.ParentId == null) {
                return formLocation.Name;
            }
            string description = formLocation.Name;
            int count = 0;

            // count caps the climb, so the loop stops after two ancestors even when more remain.
            while (count < 2)
            {
                // Parent ids are tried in lower case first, then in upper case.
                Location tempFormLocation = await App.Database.Locations.GetAsync(formLocation.ParentId.ToString().ToLower());

                if (tempFormLocation == null)
                    tempFormLocation = await App.Database.Locations.GetAsync(formLocation.ParentId.ToString().ToUpper());

                description = tempFormLocation.Name + " | " + description;
                formLocation = tempFormLocation;

                // Reaching a location with no parent ends the walk early, and no ellipsis is
                // added.
                if (tempFormLocation.ParentId == null)
                    break;

                count++;
            }

            if (formLocation.ParentId != null)
                description = "... | " + description;

            return description;
        }
        
        public void PerformFilter()
        {
            // Filters only the entries already in _favoritesStatic, case-insensitively by name; it
            // neither queries the database nor changes the page.
            Favorites = _favoritesStatic.Where(a => a.Name.ToLower().Contains(SearchText?.ToLower())).ToList();
        }
    }
}
