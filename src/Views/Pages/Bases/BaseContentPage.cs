/*
 * Page base that creates its view model with new T() and makes it the binding context. It forwards
 * appearing and disappearing to the view model's lifecycle methods after the page's own handling.
 */
using MitaDex.ViewModels.Pages;
using Xamarin.Forms;

namespace MitaDex.Views.Pages.Bases
{
    public abstract class BaseContentPage<T> : ContentPage where T : BaseViewModel, new()
    {
        public T ViewModel { get; set; }

        public BaseContentPage()
        {
            ViewModel = new T();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ViewModel.OnDisappearing();
        }
    }
}
