/*
 * List row for one task: it holds the task, its id and its creator's name, and its command opens
 * FormTaskAnswerPage with TaskId as a query parameter.
 */
using System;
using Task = MitaDex.Data.Entities.Task;
using Xamarin.Forms;

namespace MitaDex.ViewModels.Templates
{
	public class ActivityViewModel : ObservableObject
	{
        public Task Task { get; set; }
        public Guid TaskId { get; set; }
        public string UserName { get; set; }


        public Command GoToActivityCommand { get; }

        public ActivityViewModel()
        {
            GoToActivityCommand = new Command(OnGoToActivityClicked);
        }

        private void OnGoToActivityClicked()
        {
            Shell.Current.GoToAsync($"FormTaskAnswerPage?TaskId={TaskId.ToString()}");
        }
    }
}
