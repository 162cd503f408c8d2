/*
 * Binds the favorites page base to FavoritesViewModel through BaseContentPage.
 */
using MitaDex.ViewModels.Pages;

namespace MitaDex.Views.Pages.Bases
{
    public class BaseFavoritesPage : BaseContentPage<FavoritesViewModel>
    {
    }
}
