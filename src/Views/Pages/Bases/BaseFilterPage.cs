/*
 * Binds the filter page base to FilterViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseFilterPage : BaseContentPage<FilterViewModel>
    {
    }
}
