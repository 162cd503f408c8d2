using MitaDex.Resources.Effects;
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    /// <summary>
    /// Fixes FreshPage to LoginViewModel so LoginPage.xaml can name this non-generic type as its
    /// root.
    /// </summary>
    public class BaseLoginPage : FreshPage<LoginViewModel>
    {
    }
}
