/*
 * Asynchronous store access: load the product list, read past purchases of one item type, and buy
 * a product, optionally as a consumable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace CompressPDF.Services.Billing
{
    public interface IBillingService
    {
        Task<List<InAppBillingProduct>> LoadProductsAsync();

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType = ItemType.InAppPurchase);

        Task<InAppBillingPurchase> PurchaseAsync(ItemType itemType, string productId, bool consumable = false);
    }
}
