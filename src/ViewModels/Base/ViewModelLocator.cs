/*
 * The two lookups mirror each other: NavigationService finds a page from a view model, and the
 * attached property resolves a view model from a page through AppContainer.
 */
using System;
using GarbeRo.Container;
using Xamarin.Forms;

namespace GarbeRo.ViewModels.Base
{
    /// <summary>
    /// Pairs pages and view models by name: GarbeRo.Views.XView and GarbeRo.ViewModels.XViewModel. A page that
    /// sets AutoWireViewModel gets its view model as BindingContext.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutoWireViewModelProperty = BindableProperty.CreateAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        public static Type GetPageTypeForViewModel(Type viewModelType)
        {
            // Swaps the namespace segment and strips the trailing "Model", so
            // GarbeRo.ViewModels.LoginViewModel becomes GarbeRo.Views.LoginView. Assembly.GetType
            // returns null when no such type exists, and CreatePage then throws.
            var name = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            return viewModelType.Assembly.GetType(name.Substring(0, name.Length - "Model".Length));
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Acts only when the property is set to true on an Element; setting it to false leaves
            // the BindingContext as it is.
            if (!(bool)newValue || !(bindable is Element view))
            {
                return;
            }
            var viewModelName = view.GetType().FullName.Replace(".Views.", ".ViewModels.") + "Model";
            var viewModelType = view.GetType().Assembly.GetType(viewModelName);
            if (viewModelType != null)
            {
                // Resolved from the container, so each page gets its own new view model instance.
                view.BindingContext = AppContainer.Resolve(viewModelType);
            }
        }
    }
}
