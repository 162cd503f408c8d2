/*
 * Binds the history page base to HistoryViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseHistoryPage : BaseContentPage<HistoryViewModel>
    {
    }
}
