/*
 * Passes the LocationID and StatusID navigation query values straight to the view model and
 * filters after typing pauses. Each search text change starts a background task that waits two
 * seconds, then filters only if no later change has replaced the shared searchText.
 */
using MitaDex.Views.Pages.Bases;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(LocationID), nameof(LocationID))]
    [QueryProperty(nameof(StatusID), nameof(StatusID))]
    public partial class ActivitiesPage : BaseActivitiesPage
    {
        public string LocationID
        {
            get { return ViewModel.LocationID; }
            set { ViewModel.LocationID = value; }
        }
        public string StatusID
        {
            get { return ViewModel.StatusID; }
            set { ViewModel.StatusID = value; }
        }
        public ActivitiesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every text change overwrites this, so a waiting task can tell that a newer change
        /// arrived.
        /// </summary>
        private string searchText { get; set; }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Task.Run(async () =>
            {
                this.searchText = this.ViewModel.SearchText;

                await Task.Delay(2000);

                // Skips filtering when a later change replaced searchText, or while the view model
                // is busy.
                if(e.NewTextValue == this.searchText)
                {
                    if (!this.ViewModel.IsBusy)
                        this.ViewModel.PerformFilter();
                }

            });
        }
    }
}
