/*
 * Wraps an ad hoc form item. Its command shows the loading dialog and opens FormPage with
 * AdHoc.AdHocId as FormId, so AdHoc must be set first.
 */
using MitaDex.Models;
using MitaDex.Services;
using Xamarin.Forms;
using MitaDex.ViewModels.Templates;



namespace MitaDex.ViewModels.Templates
{
    public class FormAdHocViewModel : ObservableObject
    {
        public FormAdHocItem AdHoc { get; set; }
        public Command GoToDetailsCommand { get; }

        public FormAdHocViewModel()
        {
            GoToDetailsCommand = new Command(OnGoToDetailsClicked);
        }

        private void OnGoToDetailsClicked()
        {
            DialogService.ShowLoading();

            Shell.Current.GoToAsync($"FormPage?FormId={AdHoc.AdHocId}");


        }
    }
}
