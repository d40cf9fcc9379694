/*
 * Base view model that resolves the app's services from Locator when it is constructed, and offers
 * a progress popup. The constructor calls Resolve, so Locator.Instance.Build must have run before
 * any derived view model is created.
 */
using System.Threading.Tasks;
using CompressPDF.Services.Alpha;
using CompressPDF.Services.Billing;
using CompressPDF.Services.Dialog;
using CompressPDF.Services.Firebase;
using CompressPDF.Services.Permission;
using CompressPDF.Views;
using MvvmHelpers;
using Rg.Plugins.Popup.Services;

namespace CompressPDF.ViewModels.Base
{
    public class AlphaViewModel : BaseViewModel
    {
        public AlphaViewModel()
        {
            AlphaService = Locator.Instance.Resolve<IAlphaService>();
            DialogService = Locator.Instance.Resolve<IDialogService>();
            PermissionService = Locator.Instance.Resolve<IPermissionService>();
            BillingService = Locator.Instance.Resolve<IBillingService>();
            FirebaseStorageService = Locator.Instance.Resolve<IFirebaseStorageService>();
        }

        protected readonly IAlphaService AlphaService;
        protected readonly IDialogService DialogService;
        protected readonly IPermissionService PermissionService;
        protected readonly IBillingService BillingService;
        protected readonly IFirebaseStorageService FirebaseStorageService;

        /// <summary>
        /// Lets derived view models do first-appearance work only once. MainViewModel sets and
        /// checks it.
        /// </summary>
        public bool IsInitialize { get; set; }
        
        protected async Task ShowProgressBar(string message = "Loading")
        {
            await PopupNavigation.Instance.PushAsync(new ProgressDialog(message));
        }

        protected async Task HideProgressBar()
        {
            // Pops only when a popup is open, so calling it without a matching show does nothing.
            // It removes the top popup, whichever popup that is.
            if(PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
        }
    }
}
