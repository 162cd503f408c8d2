/*
 * Shell navigation writes the three query values, as strings, into these properties by name. Each
 * property reads and writes the same-named value on ViewModel, so the page keeps no copy of its
 * own. Every setter dereferences ViewModel, so ViewModel must already exist when Shell applies the
 * query after creating the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    /// <summary>
    /// The lists open it with their filter values and get them back when it closes.
    /// </summary>
    [QueryProperty(nameof(LocationID), nameof(LocationID))]
    [QueryProperty(nameof(StatusID), nameof(StatusID))]
    [QueryProperty(nameof(FilterHistoryID), nameof(FilterHistoryID))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage
    {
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

        public string FilterHistoryID
        {
            get => this.ViewModel.FilterHistoryID;
            set => this.ViewModel.FilterHistoryID = value;
        }

        public FilterPage()
        {
            InitializeComponent();
        }
    }
}
