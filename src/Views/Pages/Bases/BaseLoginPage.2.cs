using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    /// <summary>
    /// Closes BaseContentPage over LoginViewModel, so derived pages create and bind one.
    /// </summary>
    public class BaseLoginPage : BaseContentPage<LoginViewModel>
    {
    }
}
