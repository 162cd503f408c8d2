/*
 * Passes navigation and binding values through the page to its ViewModel, which holds the task
 * state.
 */
using MitaDex.Views.Pages.Bases;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Pages
{
    [QueryProperty(nameof(TaskId), nameof(TaskId))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormTaskAnswerPage : BaseFormTaskAnswerPage
    {
        #region Binding Properties

        /// <summary>
        /// Shell navigation sets this from the TaskId query parameter, as the QueryProperty
        /// attribute declares.
        /// </summary>
        public string TaskId
        {
            get => ViewModel.TaskId;
            set => ViewModel.TaskId = value;
        }

        /// <summary>
        /// No query attribute maps to this flag, so only code or bindings set it.
        /// </summary>
        public bool IsCorrelatedTask
        {
            get => ViewModel.IsCorrelatedTask;
            set => ViewModel.IsCorrelatedTask = value;
        }

        #endregion

        public FormTaskAnswerPage()
        {
            InitializeComponent();
        }
    }
}
