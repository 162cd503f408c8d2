/*
 * Code-behind for a Frame whose content is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MitaDex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoriteTemplate : Frame
    {
        
	    public FavoriteTemplate()
	    {
	        // Builds the XAML-declared content; named elements are unset before this call.
	        InitializeComponent ();
	    }
    }
}
