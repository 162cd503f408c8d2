/*
 * Binds the location picker popup base to LocationPickerViewModel through BasePopupPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseLocationPickerPage : BasePopupPage<LocationPickerViewModel>
    {
    }
}
