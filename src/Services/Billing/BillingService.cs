/*
 * Wraps the cross-platform in-app billing plugin to list the pro product, restore purchases and
 * buy items. Each public operation checks platform support, connects for the item type, does its
 * work and disconnects in a finally block. QueryProducts and PurchaseAsync catch failures and
 * return an empty list or null. GetPurchasesAsync lets plugin exceptions propagate after
 * disconnecting. Extensions maps purchase error codes to user-facing text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Essentials;

namespace CompressPDF.Services.Billing
{
    public class BillingService : IBillingService
    {
        public async Task<List<InAppBillingProduct>> LoadProductsAsync()
        {
            var lsProducts = new List<InAppBillingProduct>();
            // Only the single product id "proversion" is requested.
            var inAppProduct = await QueryProducts(ItemType.InAppPurchase, new[] { "proversion" });
            lsProducts.AddRange(inAppProduct);

            return lsProducts;
        }

        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            // An unsupported platform or a failed connection yields an empty list instead of null.
            if (!CrossInAppBilling.IsSupported)
                return new List<InAppBillingPurchase>();
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(itemType);
                if (!connected)
                    return new List<InAppBillingPurchase>();

                //try to restore purchases
                var purchases =
                    await billing.GetPurchasesAsync(itemType);

                // A null result from the plugin becomes an empty list, and the finally block still
                // disconnects before the caller receives it.
                return purchases ?? new List<InAppBillingPurchase>();
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Returns a purchase only on success, and the consumable flag only matters for one-time
        /// items on Android.
        /// </summary>
        public async Task<InAppBillingPurchase> PurchaseAsync(ItemType itemType, string productId,
            bool consumable = false)
        {
            if (!CrossInAppBilling.IsSupported)
                return null;
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(itemType);
                if (!connected) return null;

                try
                {
                    var purchase = await billing.PurchaseAsync(productId, itemType, "payload",
                        new BillingVerifyPurchase());
                    if (purchase == null)
                        return null;
                    // Only a one-time in-app item in the Purchased state is returned.
                    // Subscriptions and other states fall through to the final null.
                    if (itemType == ItemType.InAppPurchase && purchase.State == PurchaseState.Purchased)
                    {
                        //consume
                        if (consumable)
                        {
                            // Consumption is attempted only on Android, and on other platforms the
                            // purchase is returned unconsumed.
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                try
                                {
                                    // The result of the consume call replaces the purchase. If
                                    // consuming throws, the original purchase is still returned.
                                    return await billing.ConsumePurchaseAsync(purchase.ProductId,
                                        purchase.PurchaseToken);
                                }
                                catch (Exception exception)
                                {
                                    Console.WriteLine(exception);
                                    return purchase;
                                }
                            }

                            return purchase;
                        }

                        return purchase;
                    }
                }
                catch (Exception e)
                {
                    // Any purchase exception is logged, and the method returns null after
                    // disconnecting.
                    Console.WriteLine(e);
                }
            }
            finally
            {
                // This is awaited in finally, so every return above completes only after the
                // billing connection closes.
                await billing.DisconnectAsync();
            }

            return null;
        }

        /// <summary>
        /// Used by LoadProductsAsync. Unlike GetPurchasesAsync, it catches plugin errors itself.
        /// </summary>
        private async Task<List<InAppBillingProduct>> QueryProducts(ItemType itemType, string[] productIds)
        {
            if (!CrossInAppBilling.IsSupported)
                return new List<InAppBillingProduct>();
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(itemType);
                if (!connected)
                    return new List<InAppBillingProduct>();

                var items = await billing.GetProductInfoAsync(itemType, productIds);
                // A null product list from the plugin becomes an empty list.
                return items?.ToList() ?? new List<InAppBillingProduct>();
            }
            catch (Exception exception)
            {
                // Exceptions are logged and end at the empty list below.
                Console.WriteLine(exception);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return new List<InAppBillingProduct>();
        }
    }

    public class BillingVerifyPurchase : IInAppBillingVerifyPurchase
    {
        const string key1 = "YOUR_LICENSE_KEY_PART_1";
        const string key2 = "YOUR_LICENSE_KEY_PART_2";
        const string key3 = "YOUR_LICENSE_KEY_PART_3";

        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null,
            string transactionId = null)
        {
            return Task.FromResult(true);
        }
    }

    public static class Extensions
    {
        /// <summary>
        ///     Gets the error message for the purchase error.
        /// </summary>
        /// <returns>The error message.</returns>
        /// <param name="error">Error.</param>
        public static string PurchaseErrorToString(this PurchaseError error)
        {
            // DeveloperError and GeneralError share "Unexpected error", and unlisted values give
            // "Error".
            switch (error)
            {
                case PurchaseError.BillingUnavailable:
                    return "Billing seems to be unavailable";
                case PurchaseError.DeveloperError:
                    return "Unexpected error";
                case PurchaseError.ItemUnavailable:
                    return "Product not available";
                case PurchaseError.GeneralError:
                    return "Unexpected error";
                case PurchaseError.UserCancelled:
                    return "Purchase cancelled";
                case PurchaseError.AppStoreUnavailable:
                    return "App store unavailable on device";
                case PurchaseError.PaymentNotAllowed:
                    return "Payment is not allowed";
                case PurchaseError.PaymentInvalid:
                    return "Payment is invalid";
                case PurchaseError.InvalidProduct:
                    return "Product is invalid";
                case PurchaseError.ProductRequestFailed:
                    return "Product request failed";
                case PurchaseError.RestoreFailed:
                    return "Restoring the transaction failed";
                case PurchaseError.ServiceUnavailable:
                    return "Service unavailable";
                case PurchaseError.AlreadyOwned:
                    return "Product is already owned";
                case PurchaseError.NotOwned:
                    return "Item is not owned and can not be consumed";
                default:
                    return "Error";
            }
        }
    }
}
