/*
 * Routes alerts, confirmations and toasts to DisplayAlert on the application's current main page,
 * so Application.Current and its MainPage must both be set before any call.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CompressPDF.Services.Dialog
{
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonText)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, buttonText);
        }

        public Task<bool> ShowConfirmAsync(string message, string title, string okText, string cancelText)
        {
            // Resolves true when the okText button is chosen and false for cancelText.
            return Application.Current.MainPage.DisplayAlert(title, message, okText, cancelText);
        }

        /// <summary>
        /// Shown as a page alert that the caller does not wait for.
        /// </summary>
        public void ShowToast(string message, int duration)
        {
            _ = Application.Current.MainPage.DisplayAlert(null, message, "OK");
        }
    }
}
