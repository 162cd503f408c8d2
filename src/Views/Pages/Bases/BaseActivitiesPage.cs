/*
 * Binds the activities page base to ActivitiesViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseActivitiesPage : BaseContentPage<ActivitiesViewModel>
    {
    }
}
