using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    /// <summary>
    /// Fixes BaseContentPage to LoginViewModel so LoginPage.xaml can name this non-generic type as its
    /// root.
    /// </summary>
    public class BaseLoginPage : BaseContentPage<LoginViewModel>
    {
    }
}
