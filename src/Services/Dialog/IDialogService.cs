/*
 * Alert, yes/no confirmation and a toast; only the first two hand callers a task to await.
 */
using System.Threading.Tasks;

namespace CompressPDF.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonText);

        Task<bool> ShowConfirmAsync(string message, string title, string okText, string cancelText);

        void ShowToast(string message, int duration);
    }
}
