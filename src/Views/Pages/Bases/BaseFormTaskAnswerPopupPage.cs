/*
 * Binds the task answer popup base to FormTaskAnswerPopupViewModel through BasePopupPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseFormTaskAnswerPopupPage : BasePopupPage<FormTaskAnswerPopupViewModel>
    {
    }
}
