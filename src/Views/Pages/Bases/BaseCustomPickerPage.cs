/*
 * Binds the custom picker popup base to CustomPickerViewModel through BasePopupPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseCustomPickerPage : BasePopupPage<CustomPickerViewModel>
    {
    }
}
