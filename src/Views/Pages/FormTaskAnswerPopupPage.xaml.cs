/*
 * A Xamarin.Forms popup page that keeps no state of its own: TaskId, filled from a Shell
 * navigation query parameter, and IsCorrelatedTask are both read and written directly on its view
 * model.
 */
using MitaDex.Views.Pages.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
	[QueryProperty(nameof(TaskId), nameof(TaskId))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormTaskAnswerPopupPage : BaseFormTaskAnswerPopupPage
	{
	   	public string TaskId
        {
            get => this.ViewModel.TaskId;
            set => this.ViewModel.TaskId = value;
        }

        /// <summary>
        /// No QueryProperty maps this flag, so navigation queries cannot set it.
        /// </summary>
        public bool IsCorrelatedTask
        {
            get => this.ViewModel.IsCorrelatedTask;
            set => this.ViewModel.IsCorrelatedTask = value;
        }

        public FormTaskAnswerPopupPage()
        {
            InitializeComponent();
        }
    }
}
