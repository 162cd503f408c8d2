/*
 * Binds the dashboard page base to DashboardViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseDashboardPage : BaseContentPage<DashboardViewModel>
    {
    }
}
