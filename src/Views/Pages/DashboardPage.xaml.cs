/*
 * Dashboard page code-behind whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : Bases.BaseDashboardPage
    {
        public DashboardPage()
        {
            // Builds the layout declared in XAML, so this must run before its elements are used.
            InitializeComponent();
        }
    }
}
