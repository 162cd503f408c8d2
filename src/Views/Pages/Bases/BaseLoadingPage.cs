using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    /// <summary>
    /// Closes BaseContentPage over LoadingViewModel, so derived pages create and bind one.
    /// </summary>
    public class BaseLoadingPage : BaseContentPage<LoadingViewModel>
    {
    }
}
