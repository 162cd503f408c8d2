/*
 * Code-behind for a Frame whose content is declared in compiled XAML.
 */
using MitaDex.Data.Entities;
using MitaDex.ViewModels.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Templates {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityTemplate : Frame{
        public ActivityTemplate() {
            // Loads the XAML-declared elements; without this call the frame has no content.
            InitializeComponent();
        }
    }
}
