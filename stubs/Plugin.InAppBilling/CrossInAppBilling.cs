// Stand-in for Plugin.InAppBilling (not served here), a store that answers unpaid: it lists products and
// holds purchases only where a test's own call put them, so a purchase otherwise answers null and no
// purchase is restored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;

        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        internal readonly List<InAppBillingProduct> Products = new List<InAppBillingProduct>();
        internal readonly List<InAppBillingPurchase> Purchases = new List<InAppBillingPurchase>();

        /// <summary>
        /// Answers true at once without reaching any store, whereas the plugin connects to the
        /// platform's billing service and reports whether that worked.
        /// </summary>
        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(
                Products.Where(p => productIds.Contains(p.ProductId)).ToList());
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload,
            IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            // Ignores the item type, the payload and verifyPurchase, which the plugin calls to
            // check a completed purchase, and shows no purchase flow.
            return Task.FromResult(Purchases.FirstOrDefault(p => p.ProductId == productId));
        }

        public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            var purchase = Purchases.FirstOrDefault(p => p.ProductId == productId && p.PurchaseToken == purchaseToken);
            Purchases.Remove(purchase);
            return Task.FromResult(purchase);
        }
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
        InvalidProduct,
        ProductRequestFailed,
        RestoreFailed,
        ServiceUnavailable,
        AlreadyOwned,
        NotOwned
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null,
            string transactionId = null);
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}
