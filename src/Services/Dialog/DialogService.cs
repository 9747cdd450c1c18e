using System.Threading.Tasks;
using Xamarin.Forms;

namespace GarbeRo.Services.Dialog
{
    /// <summary>
    /// Loading indicator and alerts, shown on the current main page.
    /// </summary>
    public class DialogService : IDialogService
    {
        public void ShowLoading()
        {
            Application.Current.MainPage.IsBusy = true;
        }

        public void HideLoading()
        {
            Application.Current.MainPage.IsBusy = false;
        }

        public Task ShowAlertAsync(string title, string message, string ok)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, ok);
        }
    }
}
