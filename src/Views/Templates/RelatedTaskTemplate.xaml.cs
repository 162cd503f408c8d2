/*
 * Code-behind for a Frame whose layout comes from compiled XAML, loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelatedTaskTemplate : Frame
    {
        public RelatedTaskTemplate()
        {
            InitializeComponent();
        }
    }
}
