using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    /// <summary>
    /// The first page: its view model prepares the local store and opens the dashboard or the login.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage
    {
        public LoadingPage()
        {
            InitializeComponent();
        }
    }
}
