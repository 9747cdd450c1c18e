/*
 * Base page bound to a view model of type T through BindingContext; it calls the model's
 * InitializeAsync on the first appearance only and UninitializeAsync on the first disappearance
 * only, without awaiting either.
 */
using GarbeRo.ViewModels.Base;
using Xamarin.Forms;

namespace GarbeRo.Helper
{
    public abstract class BaseContentPage<T> : ContentPage
      where T : ViewModelBase
    {
        private bool isAlreadyInitialized;
        private bool isAlreadyUninitialized;

        /// <summary>
        /// Null when BindingContext is not a T, which makes the calls below throw.
        /// </summary>
        protected virtual T ViewModel => BindingContext as T;

        protected override void OnAppearing()
        {
            if (!isAlreadyInitialized)
            {
                ViewModel.InitializeAsync(null);
                isAlreadyInitialized = true;
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (!isAlreadyUninitialized)
            {
                ViewModel.UninitializeAsync();
                isAlreadyUninitialized = true;
            }

            base.OnDisappearing();
        }
    }
}
