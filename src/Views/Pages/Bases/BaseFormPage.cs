/*
 * Binds the form page base to FormViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseFormPage : BaseContentPage<FormViewModel>
    {
    }
}
