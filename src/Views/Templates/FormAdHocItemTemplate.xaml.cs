/*
 * Code-behind for a Frame whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MitaDex.ViewModels.Templates;

namespace MitaDex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormAdHocItemTemplate : Frame
    {
        public FormAdHocItemTemplate()
        {
            // Loads the elements declared in the XAML; without this call the frame shows no
            // content.
            InitializeComponent();
        }
    }
}
