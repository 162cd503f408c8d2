/*
 * Binds the task answer page base to FormTaskAnswerViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseFormTaskAnswerPage : BaseContentPage<FormTaskAnswerViewModel>
    {
    }
}
