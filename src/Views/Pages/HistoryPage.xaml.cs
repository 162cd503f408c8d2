/*
 * Code-behind for a history page that passes three Shell query parameters straight to its view
 * model and filters the view model after typing pauses for two seconds.
 */
using System;
using System.Threading.Tasks;
using MitaDex.Resources;
using MitaDex.Views.Pages.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(LocationID), nameof(LocationID))]
    [QueryProperty(nameof(StatusID), nameof(StatusID))]
    [QueryProperty(nameof(FilterHistoryID), nameof(FilterHistoryID))]
    public partial class HistoryPage : BaseHistoryPage
    {
        public string LocationID
        {
            get => ViewModel.LocationID;
            set => ViewModel.LocationID = value;
        }

        public string StatusID
        {
            get => ViewModel.StatusID;
            set => ViewModel.StatusID = value;
        }

        public string FilterHistoryID
        {
            get => ViewModel.FilterHistoryID;
            set => ViewModel.FilterHistoryID = value;
        }

        private string searchText { get; set; }

        public HistoryPage()
        {
            InitializeComponent();
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on a background thread, so each keystroke starts its own delayed check.
            Task.Run(async () =>
            {
                // Every pending check writes this shared field, so a later keystroke overwrites
                // the value an earlier check compares against.
                searchText = ViewModel.SearchText;
                await Task.Delay(2000);
                // Only the check for the last keystroke within two seconds still matches and
                // filters.
                if (e.NewTextValue == searchText)
                {
                    // The filter is skipped if the view model is already busy.
                    if (!ViewModel.IsBusy)
                        ViewModel.PerformFilter();
                }
            });
        }
    }
}
