using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;

namespace MitaDex.Elements
{
    public class CustomSearchBar : SearchBar
    {
        /// <summary>
        /// Adds nothing to SearchBar.
        /// </summary>
        public CustomSearchBar()
        {
        }
    }
}
