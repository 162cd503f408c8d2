/*
 * Backs a page that lists active, non-deleted ad hoc forms from the local database and filters
 * them by name. The first appearance runs LoadDataAsync, which queries the forms once, turns them
 * into FormAdHocViewModel rows cached in _adHocsStatic and exposes them through AdHocs.
 * PerformSearch narrows AdHocs from that cache, so a load must have run first. SearchCommand only
 * toggles search visibility, and CloseCommand navigates back.
 */
using MitaDex.Data.Entities;
using MitaDex.Enumerators;
using MitaDex.Helpers;
using MitaDex.Models;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace MitaDex.ViewModels.Pages
{
    public class FormAdHocsViewModel : BaseViewModel
    {
        #region Private properties

        private bool _isSearchVisible;
        private string _searchText;
        private List<FormAdHocViewModel> _adHocs;
        /// <summary>
        /// Holds every loaded row. It stays null until the first load, and each search reads from
        /// it, so AdHocs can be replaced without losing rows.
        /// </summary>
        private List<FormAdHocViewModel> _adHocsStatic = null;

        #endregion

        #region Public properties

        public bool IsSearchVisible
        {
            get => _isSearchVisible;
            set => SetProperty(ref _isSearchVisible, value, nameof(IsSearchVisible));
        }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value, nameof(SearchText));
        }

        public List<FormAdHocViewModel> AdHocs
        {
            get => _adHocs;
            set => SetProperty(ref _adHocs, value, nameof(AdHocs));
        }

        #endregion

        #region Command's

        public Command CloseCommand { get; }
        public Command SearchCommand { get; }

        #endregion

        #region Constructors

        public FormAdHocsViewModel()
        {
            CloseCommand = new Command(OnCloseClicked);
            SearchCommand = new Command(OnSearchClicked);
        }

        #endregion

        #region Private methods

        private void OnCloseClicked()
        {
            // ".." is the Shell relative route that pops back one page.
            Shell.Current.GoToAsync("..");
        }

        private async Task LoadDataAsync()
        {
            // If a load or search is already running, the call does nothing, including skipping
            // HideLoading.
            if (!IsBusy)
            {
                IsBusy = true;

                // Only the first load queries the database; later loads reuse the cache.
                if (_adHocsStatic == null)
                {
                    var adHocs = await App.Database.Forms.GetAllAsync(f => f.Adhoc && f.Status == DocumentStatus.Active && !f.IsDeleted);

                    _adHocsStatic = adHocs.Distinct().Select(f => new FormAdHocViewModel { AdHoc = new FormAdHocItem { AdHocId = f.Id.ToString(), Date = f.InsertDate.ToString("dd/MM/yyyy HH:mm:ss"), Description = f.Name } }).ToList();
                }

                AdHocs = Tools.Cast<List<FormAdHocViewModel>>(_adHocsStatic);

                IsBusy = false;
                DialogService.HideLoading();
            }
        }

        #endregion

        #region Public methods

        public void PerformSearch()
        {
            if (!IsBusy)
            {
                IsBusy = true;

                // The match is a case-insensitive substring test, so "tank" keeps "Fuel Tank
                // Check". The result is a new list, so the cache keeps every row.
                AdHocs = _adHocsStatic.Where(x => x.AdHoc.Description.ToLower().Contains(SearchText.ToLower())).ToList();

                IsBusy = false;
            }
        }

        /// <summary>
        /// Only shows or hides the search bar; filtering happens in PerformSearch.
        /// </summary>
        private void OnSearchClicked() => IsSearchVisible = !IsSearchVisible;

        #endregion

        #region Overrides

        /// <summary>
        /// The method is async void, so the load finishes after this override has returned to its
        /// caller.
        /// </summary>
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

        #endregion
    }
}
