/*
 * Shared base for the main pages. It sets the title, checks the store once per instance, and
 * handles the purchase, rate-us and privacy commands. On first appearance for a non-pro user it
 * loads the pro product into Global.ProVersion, then sets Settings.IsProVersion from past
 * purchases. A successful purchase sets the flag and broadcasts ProPurchased, and both outcomes
 * are reported to the service.
 */
using System.Linq;
using System.Threading.Tasks;
using CompressPDF.Services;
using CompressPDF.Services.Billing;
using CompressPDF.Utils;
using CompressPDF.ViewModels.Base;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CompressPDF.ViewModels
{
    public class MainViewModel : AlphaViewModel , Base.IHandlePageAppearing
    {
        public MainViewModel()
        {
            Title = AppInfo.Name;
            PurchaseCommand = new AsyncCommand(PurchaseAsync);
            RateUsCommand = new AsyncCommand(RateUsAsync);
            PrivacyCommand = new AsyncCommand(PrivacyAsync);
        }

        public AsyncCommand PurchaseCommand { get; set; }
        public AsyncCommand RateUsCommand { get; set; }
        public AsyncCommand PrivacyCommand { get; set; }


        public async Task OnPageAppearingAsync(VisualElement page)
        {
            // Store queries run only the first time the page appears for this instance.
            if (IsInitialize)
                return;
            IsInitialize = true;
            
            // Once pro is stored locally, the store is not queried again.
            if (!Settings.IsProVersion)
            {
                await LoadBillingProducts();
                await LoadPurchasedProducts();
            }
        }


        async Task LoadBillingProducts()
        {
            try
            {
                var billingProducts = await BillingService.LoadProductsAsync();
                // Stays null when the store returns no product with the pro id.
                Utils.Global.ProVersion = billingProducts.FirstOrDefault(p => p.ProductId == Constants.Billing.ProVersion);
            }
            catch
            {
                DialogService.ShowToast("Failed to load billing subscription", 5000);
            }
        }

        async Task LoadPurchasedProducts()
        {
            try
            {
                var purchasedProducts = await BillingService.GetPurchasesAsync();
                // The store's answer overwrites the stored flag. PurchasedLoaded is sent only when
                // pro is found.
                Settings.IsProVersion = purchasedProducts.Any(p => p.ProductId == Constants.Billing.ProVersion);
                if (Settings.IsProVersion)
                    MessagingCenter.Send(this, Constants.MessageKeys.PurchasedLoaded);
            }
            catch
            {
                DialogService.ShowToast("Failed to load billing subscription", 5000);
            }
        }


        async Task PurchaseAsync()
        {
            try
            {
                // A null purchase is treated as a failure below.
                var purchase = await BillingService.PurchaseAsync(ItemType.InAppPurchase, Constants.Billing.ProVersion);
                if (purchase != null)
                {
                    await DialogService.ShowAlertAsync("Your purchase has been confirmed. Thank you!", "Purchased", "OK");
                    Settings.IsProVersion = true;
                    MessagingCenter.Send(this, Constants.MessageKeys.ProPurchased);
                }
                else
                    await DialogService.ShowAlertAsync("Failed to process your purchase. Please try again", "Error", "OK");


                // Reports success or failure after the user has seen the dialog.
                await AlphaService.PurchaseReport(Xamarin.Essentials.AppInfo.Name, Constants.Billing.ProVersion, purchase != null);
            }
            catch (InAppBillingPurchaseException e)
            {
                // Billing errors are turned into readable text for the toast and the report. Other
                // exceptions are not caught here.
                var message = e.PurchaseError.PurchaseErrorToString();
                DialogService.ShowToast(message,5000);

                await AlphaService.PurchaseReport(Xamarin.Essentials.AppInfo.Name, Constants.Billing.ProVersion, false, message);
            }
        }

        async Task RateUsAsync()
        {
            // On any other platform this does nothing.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Browser.OpenAsync(Constants.AppInfo.AndroidUrl);
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                await Browser.OpenAsync(Constants.AppInfo.iOSUrl);
            }
        }

        async Task PrivacyAsync()
        {
            await Browser.OpenAsync(Constants.AppInfo.Privacy);
        }
    }
}
