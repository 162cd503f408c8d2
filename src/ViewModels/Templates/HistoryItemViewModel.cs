/*
 * History row for a task with a panel that folds open. One command opens FormTaskAnswerPage for
 * TaskId, and the other toggles the details while keeping the button text and arrow angle in step.
 */
using MitaDex.Data.Entities;
using MitaDex.Resources;
using System;
using Task = MitaDex.Data.Entities.Task;
using Xamarin.Forms;
using MitaDex.ViewModels.Templates;
using MitaDex.Views.Pages;

namespace MitaDex.ViewModels.Templates
{
	public class HistoryItemViewModel : ObservableObject
	{
        public Task Task { get; set; }
        public Guid TaskId { get; set; }
        public string InsertUserName { get; set; }
        public Command GoToActivityCommand { get; }
        public Command DetailsCommand { get; }

        public bool _detailsVisible = false;
        public bool DetailsVisible { get => _detailsVisible; set => SetProperty(ref _detailsVisible, value); }
        public string _detailsButtonText = Translation.SeeMore;
        public string DetailsButtonText { get => _detailsButtonText; set => SetProperty(ref _detailsButtonText, value); }
        public int _arrowRotation = 0;
        public int ArrowRotation { get => _arrowRotation; set => SetProperty(ref _arrowRotation, value); }

        public HistoryItemViewModel()
        {
            GoToActivityCommand = new Command(OnGoToActivityClicked);
            DetailsCommand = new Command(DetailsButtonClicked);
        }

        private void OnGoToActivityClicked()
        {
            Shell.Current.GoToAsync($"FormTaskAnswerPage?TaskId={TaskId.ToString()}");

        }

        private void DetailsButtonClicked()
        {
            // The first press shows the details, sets SeeLess and turns the arrow to 180. The next
            // press restores SeeMore and 0.
            DetailsVisible = !DetailsVisible;
            DetailsButtonText = DetailsVisible ? Translation.SeeLess : Translation.SeeMore;
            ArrowRotation = DetailsVisible ? 180 : 0;
        }
    }
}
