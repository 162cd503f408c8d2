/*
 * SearchBar subclass with an empty constructor that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace MitaDex.Elements
{
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar()
        {
        }
    }
}
