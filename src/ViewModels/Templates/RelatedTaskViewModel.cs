/*
 * Item for a related task. Its command opens FormTaskAnswerPopupPage as a popup for this Id,
 * flagged as a correlated task.
 */
using System;
using Task = MitaDex.Data.Entities.Task;
using Xamarin.Forms;
using MitaDex.ViewModels.Pages;
using MitaDex.Views.Pages;
using MitaDex.Views.Pages.Bases;

namespace MitaDex.ViewModels.Templates
{
    public class RelatedTaskViewModel : ObservableObject
    {
        public Task Task { get; set; }
        public Guid Id { get; set; }
        public Command RelatedTaskCommand { get; }

        public RelatedTaskViewModel()
        {
            RelatedTaskCommand = new Command(OnRelatedTaskClicked);
        }

        private async void OnRelatedTaskClicked()
        {
            var page = new FormTaskAnswerPopupPage();
            // TaskId and the flag are set before the push, so the popup has them when it appears.
            page.TaskId = Id.ToString();
            page.IsCorrelatedTask = true;

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);
        }
    }
}
