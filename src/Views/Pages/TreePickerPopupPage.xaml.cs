/*
 * Shows a tree picker as a popup: PickAsync builds the page, passes the list id, current
 * selection, callback and flags to the inherited view model, then pushes it onto the popup stack
 * with animation. Typing in the search bar triggers a delayed filter.
 */
using MitaDex.Data.Entities;
using Rg.Plugins.Popup.Services;

using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Task = System.Threading.Tasks.Task;


namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreePickerPopupPage : Pages.Bases.BaseTreePickerPage
    {
        /// <summary>
        /// Holds the view model's search text as captured by the latest keystroke, shared by all
        /// pending delayed tasks.
        /// </summary>
        private string searchText
        {
            get; set;
        }

        public TreePickerPopupPage(string listTreeId, string selectedId, Action<ListTreeItem> selectedCallback, bool OriginOfInformation, Guid QuestionId,bool IsFilter)
        {
            InitializeComponent();

            ViewModel.ListTreeId = listTreeId;
            ViewModel.SelectedId = selectedId;
            ViewModel.SelectedCallback = selectedCallback;
            ViewModel.OriginOfInformation = OriginOfInformation;
            ViewModel.QuestionId = QuestionId;
            ViewModel.IsFilter = IsFilter;
        }

        public static async Task PickAsync(string listTreeId, string selectedId, Action<ListTreeItem> selectedCallback, bool OriginOfInformation, Guid QuestionId, bool IsFilter)
        {
            var page = new TreePickerPopupPage(listTreeId, selectedId, selectedCallback, OriginOfInformation, QuestionId,IsFilter);

            await PopupNavigation.Instance.PushAsync(page, true);
        }

        private void CustomSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on a thread-pool thread, so the handler returns at once and Filter is called
            // off the UI thread.
            _ = Task.Run(async () =>
               {
                   searchText = ViewModel.SearchText;

                   await Task.Delay(2000);

                   // After two seconds, filters only if this event's text still matches the last
                   // captured text and the view model isn't busy.
                   if (e.NewTextValue == searchText && !ViewModel.IsBusy)
                   {
                       ViewModel.Filter();
                   }

               });
        }
    }
}
