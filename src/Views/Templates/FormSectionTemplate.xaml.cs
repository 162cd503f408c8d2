/*
 * Code-behind for a Frame whose content is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormSectionTemplate : Frame
    {
        public FormSectionTemplate ()
        {
            // Builds the XAML-declared children; without this call the frame shows nothing.
            InitializeComponent ();
        }

    }
}
