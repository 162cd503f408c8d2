/*
 * Binds the ad hoc forms page base to FormAdHocsViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseFormAdHocsPage : BaseContentPage<FormAdHocsViewModel>
    {
    }
}
