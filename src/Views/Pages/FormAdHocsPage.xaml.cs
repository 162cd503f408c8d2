using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormAdHocsPage
    {
        public FormAdHocsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Searches once the text has stayed the same for a second, like the other lists.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            _ = Task.Run(async () =>
            {
                var search = this.ViewModel.SearchText;
                await Task.Delay(1000);
                if (e.NewTextValue == search)
                    Device.BeginInvokeOnMainThread(this.ViewModel.PerformSearch);
            });
        }
    }
}
