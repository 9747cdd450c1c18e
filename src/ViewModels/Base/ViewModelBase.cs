/*
 * Base for the app's view models: change notification for bindings, the dialog and navigation
 * services, and an error flag. Services are fetched from AppContainer in the constructor, so every
 * view model must be created after RegisterDependencies has run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GarbeRo.Container;
using GarbeRo.Helper;
using GarbeRo.Services.Dialog;
using GarbeRo.Services.NavigationService;
using OperationResult;

namespace GarbeRo.ViewModels.Base
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected readonly IDialogService dialogService;
        protected readonly INavigationService NavigationService;

        private bool isError;

        protected ViewModelBase()
        {
            dialogService = AppContainer.Resolve<IDialogService>();
            NavigationService = AppContainer.Resolve<INavigationService>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsError
        {
            get => isError;
            set => SetAndRaisePropertyChanged(ref isError, value);
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.CompletedTask;
        }

        public virtual Task UninitializeAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always raises PropertyChanged, even when the value is unchanged; CallerMemberName fills
        /// in the calling property's name, e.g. "IsError".
        /// </summary>
        protected void SetAndRaisePropertyChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default, so a reference type with no Equals
        /// override is compared by reference.
        /// </summary>
        protected void SetAndRaisePropertyChangedIfDifferentValues<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                SetAndRaisePropertyChanged(ref field, value, propertyName);
            }
        }

        /// <summary>
        /// Wraps the given task's outcome in a Result&lt;T&gt; through TaskHelper, so callers check
        /// the result instead of catching; nothing here touches dialogService.
        /// </summary>
        protected Task<Result<T>> TryExecuteWithLoadingIndicatorsAsync<T>(Task<T> operation)
        {
            return TaskHelper.Create().TryWithErrorHandlingAsync(operation);
        }
    }
}
