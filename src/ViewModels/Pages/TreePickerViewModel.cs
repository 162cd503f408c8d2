/*
 * Runs a popup picker over the items of one list tree and hands the chosen item to a callback
 * before closing the popup. ListTreeId, SelectedId, QuestionId, OriginOfInformation, IsFilter and
 * SelectedCallback are read during loading, so they must be set before the page appears.
 * OnFirstAppearance starts the first load on a background task behind the loading overlay. Filter
 * repeats the query with the search text as a case-insensitive prefix. IsBusy keeps a load and a
 * filter from running at the same time.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using MitaDex.Helpers;
using MitaDex.Resources;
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
    public class TreePickerViewModel : BaseViewModel
    {
        public string ListTreeId { get => _listTreeId; set => SetProperty(ref _listTreeId, value); }
        public string SelectedId { get => _selectedId; set => SetProperty(ref _selectedId, value); }
        public Guid QuestionId { get => _questionId; set => SetProperty(ref _questionId, value); }
        /// <summary>
        /// Receives the chosen item; if it is null, selecting only closes the popup.
        /// </summary>
        public Action<ListTreeItem> SelectedCallback { get => _selectedCallback; set => SetProperty(ref _selectedCallback, value); }
        public List<ListTreeItem> Items { get => _items; set => SetProperty(ref _items, value); }
        public ListTreeItem SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }
        public bool OriginOfInformation { get => _originOfInformation; set => SetProperty(ref _originOfInformation, value); }
        public bool IsFilter { get => _isFilter; set => SetProperty(ref _isFilter, value); }
        public string SearchText { get => _searchText; set => SetProperty(ref _searchText, value); }

        private string _listTreeId;
        private string _selectedId;
        private Guid _questionId;
        private Action<ListTreeItem> _selectedCallback;
        private ListTreeItem _selectedItem;
        private bool _originOfInformation;
        private bool _isFilter;

        public ICommand GoBackCommand { get; private set; }
        public ICommand SelectCommand { get; private set; }

        /// <summary>
        /// Backing field for Items; it starts empty, so bindings see a list before the first load.
        /// </summary>
        public List<ListTreeItem> _items = new List<ListTreeItem>();
        private string _searchText = string.Empty;
        /// <summary>
        /// The first call to Filter runs no query and only clears this flag.
        /// </summary>
        private bool firstLoad = true;

        public TreePickerViewModel()
        {
            GoBackCommand = new Command(() => GoBack());
            SelectCommand = new Command(() => Select());
        }

        private async void GoBack()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void Select()
        {
            // Without a selection, an error toast is shown and the popup stays open.
            if (this.SelectedItem == null)
                DialogService.ShowError(Translation.MustSelectLevel);
            else
            {
                this.SelectedCallback?.Invoke(this.SelectedItem);
                this.GoBack();
            }
        }

        private async Task LoadDataAsync()
        {
            // A call made while busy skips the query, but the overlay is still hidden at the end.
            if (!IsBusy)
            {
                IsBusy = true;
                List<String> idsPermission = new List<string>();
                Guid formId = Guid.Empty;
                // The permitted ids come from the ListTreeItemsUser rows. The question's form is
                // found through its section, and formId takes that form only if a task for it has
                // status "Done"; otherwise it stays Guid.Empty.
                if (OriginOfInformation)
                {
                    List<ListTreeItemUser> permissions = await App.Database.ListTreeItemsUser.GetAllAsync();
                    idsPermission = permissions.Select(e => e.ListTreeItemId).ToList();

                    Guid? formSectionId = App.Database.FormQuestions.GetAllAsync(e => e.Id == QuestionId).Result.FirstOrDefault().FormSectionId;
                    Guid? questionFormId = App.Database.FormSections.GetAllAsync(e => e.Id == formSectionId).Result.FirstOrDefault().FormId;
                    List<Data.Entities.Task> tasks = await App.Database.Tasks.GetAllAsync(e => e.FormId == questionFormId && e.Status == "Done");
                    if (tasks.Count > 0)
                    {
                        formId = (Guid)questionFormId;
                    }
                }

                var treelist = await App.Database.ListTreeItems.GetAllAsync();
                // Without OriginOfInformation, only the tree id and the deleted flag apply. With
                // it, an item must be permitted and is kept if IsFilter is set, if its FormId
                // differs from formId, or if its FormId is null. For example, with formId F and
                // IsFilter false, an item of form F is dropped and items of form G or with no form
                // stay.
                treelist = treelist.Where(l => l.ListTreeId != null && l.ListTreeId.Equals(ListTreeId) && !l.IsDeleted &&
                       (OriginOfInformation ? idsPermission.Contains(l.Id) : true) &&
                       ((OriginOfInformation && IsFilter) || (OriginOfInformation && formId != l.FormId) || (OriginOfInformation && l.FormId == null) || (!OriginOfInformation)))
                       .ToList();

                // If no loaded item has this id, SelectedItem becomes null.
                if (SelectedId != null)
                    SelectedItem = treelist.FirstOrDefault(i => i.Id == SelectedId);

                this.Items = Tools.BuildListTree(treelist, null, OriginOfInformation);
                IsBusy = false;
            }

            // Runs even when the load was skipped, so the overlay requested in OnFirstAppearance
            // is always closed.
            DialogService.HideLoading();
        }

        public override void OnFirstAppearance()
        {
            // The load runs off the UI thread, and the dialog calls inside it are posted back to
            // the main thread by DialogService.
            Task.Run(async () =>
            {
                DialogService.ShowLoading(Translation.LoadingData);
                await Task.Delay(200);
                try
                {
                    await LoadDataAsync();
                }
                catch (Exception ex)
                {
                    // A failed load frees the picker for the search and shows the error.
                    IsBusy = false;
                    DialogService.ShowError(Translation.ErrorMessage);
                    App.Trace(ex.StackTrace);
                }
            });
        }

        public async void Filter()
        {
            if (!IsBusy)
            {
                // Only the first call to Filter is skipped here.
                if (!firstLoad)
                {
                    IsBusy = true;

                    List<String> idsPermission = new List<string>();
                    Guid formId = Guid.Empty;
                    if (OriginOfInformation)
                    {
                        List<ListTreeItemUser> permissions = await App.Database.ListTreeItemsUser.GetAllAsync();
                        idsPermission = permissions.Select(e => e.ListTreeItemId).ToList();

                        Guid? formSectionId = App.Database.FormQuestions.GetAllAsync(e => e.Id == QuestionId).Result.FirstOrDefault().FormSectionId;
                        Guid? questionFormId = App.Database.FormSections.GetAllAsync(e => e.Id == formSectionId).Result.FirstOrDefault().FormId;
                        List<Data.Entities.Task> tasks = await App.Database.Tasks.GetAllAsync(e => e.FormId == questionFormId && e.Status == "Done");
                        if (tasks.Count > 0)
                        {
                            formId = (Guid)questionFormId;
                        }
                    }

                    var treelist = await App.Database.ListTreeItems.GetAllAsync();
                    // Applies the same rules as the load, plus a lowercase prefix match, so "Oak"
                    // matches the search "oa" and an empty search matches every item. Unlike the
                    // load, it has no separate clause for items without a form. SearchText must
                    // not be null.
                    treelist = treelist.Where(l => l.ListTreeId != null && l.ListTreeId.Equals(ListTreeId) &&
                        l.Text.ToLower().StartsWith(SearchText.ToLower()) && !l.IsDeleted &&
                        (OriginOfInformation ? idsPermission.Contains(l.Id) : true) &&
                        ((OriginOfInformation && IsFilter) || (OriginOfInformation && formId != l.FormId) || (!OriginOfInformation)))
                        .ToList();
                    if (SelectedId != null)
                        SelectedItem = treelist.FirstOrDefault(i => i.Id == SelectedId);

                    // An empty search gives the list built by Tools.BuildListTree; any other
                    // search gives the flat list of matches.
                    if (string.IsNullOrEmpty(SearchText))
                        this.Items = Tools.BuildListTree(treelist, null, OriginOfInformation);
                    else
                        this.Items = treelist;
                    IsBusy = false;
                }
            }
            // The flag is cleared after the first call even if that call found the picker busy.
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
