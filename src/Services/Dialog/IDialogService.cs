/*
 * Busy indicator and alert calls that view models reach through ViewModelBase.
 */
using System.Threading.Tasks;

namespace GarbeRo.Services.Dialog
{
    public interface IDialogService
    {
        void ShowLoading();

        void HideLoading();

        Task ShowAlertAsync(string title, string message, string ok);
    }
}
