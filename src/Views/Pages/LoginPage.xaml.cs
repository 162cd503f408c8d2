/*
 * Login page code-behind whose constructor loads its compiled XAML, typed to LoginViewModel
 * through BaseLoginPage.
 */
using MitaDex.Views.Pages.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseLoginPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
