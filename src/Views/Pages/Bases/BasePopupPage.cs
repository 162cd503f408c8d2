/*
 * Popup page base built on Rg.Plugins.Popup. It either creates its view model with new T() or
 * takes one from the caller, binds it as the context, and forwards appearing and disappearing to
 * it.
 */
using MitaDex.ViewModels.Pages;
using Rg.Plugins.Popup.Services;
using System;

namespace MitaDex.Views.Pages.Bases
{
    public abstract class BasePopupPage<T> : Rg.Plugins.Popup.Pages.PopupPage where T : BaseViewModel, new()
    {
        public T ViewModel { get; set; }

        public BasePopupPage()
        {
            ViewModel = new T();
            BindingContext = ViewModel;
        }


        /// <summary>
        /// Lets a caller pass in a view model that already holds state, instead of a fresh one.
        /// </summary>
        public BasePopupPage(T viewModel)
        {
            ViewModel = viewModel;
            BindingContext = ViewModel;
        }

        private void ViewModel_OnGoBack(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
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
