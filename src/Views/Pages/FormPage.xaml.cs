/*
 * Page that passes its FormId navigation query parameter straight through to its view model.
 */
namespace MitaDex.Views.Pages
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using MitaDex.Elements;
    using MitaDex.Effects;
    using MitaDex.Resources;
    using MitaDex.ViewModels.Pages;
    using MitaDex.Views.Pages.Bases;

    [QueryProperty(nameof(FormId), nameof(FormId))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormPage : BaseFormPage
    {
        /// <summary>
        /// Shell fills this from the FormId query value; the page keeps no copy.
        /// </summary>
        public string FormId
        {
            get => this.ViewModel.FormId;
            set => this.ViewModel.FormId = value;
        }

        public FormPage()
        {
            // Builds the XAML-declared content.
            InitializeComponent();
        }
    }
}
