/*
 * Code-behind for a page that forwards the LocationID and StatusID navigation query values to its
 * view model, and starts a delayed filter run whenever the search bar text changes.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [QueryProperty(nameof(LocationID), nameof(LocationID))]
    [QueryProperty(nameof(StatusID), nameof(StatusID))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesPage
    {
        /// <summary>
        /// The page stores no copy of this value; both the getter and the setter go straight to the
        /// view model.
        /// </summary>
        public string LocationID
        {
            get => this.ViewModel.LocationID;
            set => this.ViewModel.LocationID = value;
        }
        public string StatusID
        {
            get => this.ViewModel.StatusID;
            set => this.ViewModel.StatusID = value;
        }
        public FavoritesPage()
        {
            InitializeComponent();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The task is started without awaiting, so the handler returns at once and the filter
            // runs off the UI thread.
            _ = Task.Run(async () =>
            {
                var search = this.ViewModel.SearchText;
                await Task.Delay(1000);
                if (e.NewTextValue == search)
                {
                    this.ViewModel.PerformFilter();
                }
            });
        }
    }
}
