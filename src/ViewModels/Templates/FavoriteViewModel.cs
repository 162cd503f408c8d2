/*
 * Item for a favorite form. Its command shows the loading dialog and navigates to FormPage with
 * FormId. The dialog is not hidden in this code.
 */
using System;
using Xamarin.Forms;
using MitaDex.Services;

namespace MitaDex.ViewModels.Templates
{
	public class FavoriteViewModel : ObservableObject
	{
		public Guid FormId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		public Command GoToDetailsCommand { get; }

		public FavoriteViewModel()
		{
			GoToDetailsCommand = new Command(OnGoToDetailsClicked);
		}

		private void OnGoToDetailsClicked()
		{
			DialogService.ShowLoading();

            Shell.Current.GoToAsync($"{nameof(Views.Pages.FormPage)}?{nameof(Views.Pages.FormPage.FormId)}={FormId}");
        }
	}
}
