/*
 * Code-behind for a DataTemplate defined in compiled XAML; its constructor loads that markup's
 * content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreeViewItemTemplate : DataTemplate
    {
        public TreeViewItemTemplate()
        {
            InitializeComponent();
        }
    }
}
