using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    /// <summary>
    /// Binds the tree picker popup base to TreePickerViewModel through BasePopupPage.
    /// </summary>
    public class BaseTreePickerPage : BasePopupPage<TreePickerViewModel>
    {
    }
}
