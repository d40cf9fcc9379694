/*
 * Tests the pro upgrade against CrossInAppBilling.Current, whose Products and Purchases lists the
 * tests fill by hand. The constructor lists the proversion product at a price, and Dispose clears
 * both lists, so each test begins with nothing bought. Adding Purchase before start tests
 * restoring on first appearance; adding it after the Purchase button shows tests buying.
 * AssertProIsOn checks the pro title, the missing Purchase button, the Clear All toolbar on the
 * library and Settings.IsProVersion.
 */
using System;
using System.Threading.Tasks;
using CompressPDF.Utils;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xunit;

namespace CompressPDF.Tests
{
    /// <summary>
    /// The store stand-in answers unpaid; only these tests' own calls list the product or grant it.
    /// </summary>
    public class ProTests : IDisposable
    {
        /// <summary>
        /// One purchased proversion record shared by the tests; placing it in Purchases is what
        /// makes the store report the product as owned.
        /// </summary>
        private static readonly InAppBillingPurchase Purchase =
            new InAppBillingPurchase { ProductId = "proversion", PurchaseToken = "token", State = PurchaseState.Purchased };

        public ProTests()
        {
            CrossInAppBilling.Current.Products.Add(new InAppBillingProduct { ProductId = "proversion", LocalizedPrice = "$2.99" });
        }

        public void Dispose()
        {
            CrossInAppBilling.Current.Products.Clear();
            CrossInAppBilling.Current.Purchases.Clear();
        }

        private static async Task AssertProIsOn(Host.Phone phone)
        {
            // Until waits for the pro title and returns that screen, which must no longer offer
            // Purchase.
            Assert.DoesNotContain("Purchase", await phone.Until("== CompressPDF (PRO) =="));
            await phone.Enter("tab 2");
            Assert.Contains("tabs: New File  <Library>\n[1] Clear All\n", await phone.Until("<Library>"));
            Assert.True(Settings.IsProVersion);
        }

        [Fact]
        public async Task FirstAppearance_RestoresABoughtProVersion()
        {
            CrossInAppBilling.Current.Purchases.Add(Purchase);

            var phone = Harness.StartPhone();

            await AssertProIsOn(phone);
        }

        [Fact]
        public async Task FirstAppearance_WithNothingToRestoreLoadsTheProductAndStaysFree()
        {
            var phone = Harness.StartPhone();

            // The compressed-file screen shows the product's price in its upgrade button, which
            // proves the product was loaded even though nothing was restored.
            await phone.Pick(Harness.Pdf("note.pdf", Harness.TextPage));

            Assert.Contains("GO TO PRO ($2.99)", await phone.Until("File is compressed"));
            Assert.False(Settings.IsProVersion);
            Assert.StartsWith("== CompressPDF ==\ntabs: <New File>  Library\n[1] Purchase\n", await phone.Screen());
        }

        [Fact]
        public async Task Purchase_UnpaidFailsAndIsReported()
        {
            var phone = Harness.StartPhone();
            var mark = Harness.Mark();

            await phone.Tap("Purchase");
            await phone.Answer("Failed to process your purchase. Please try again", "OK");

            // The report can be printed after the alert closes, so it is waited for rather than
            // asserted at once.
            await phone.Until(s => Harness.PrintedSince(mark).Contains(
                "[purchase report] app: CompressPDF, item: proversion, success: False"), "the report");
            Assert.False(Settings.IsProVersion);
        }

        [Fact]
        public async Task Purchase_GrantedTurnsProOnAndIsReported()
        {
            var phone = Harness.StartPhone();
            // Waiting for the Purchase button first means the first-appearance restore has already
            // run and found nothing, so pro can only come from the tap.
            await phone.Until("[1] Purchase");
            CrossInAppBilling.Current.Purchases.Add(Purchase);
            var mark = Harness.Mark();

            await phone.Tap("Purchase");
            await phone.Answer("Your purchase has been confirmed. Thank you!", "OK");

            await AssertProIsOn(phone);
            await phone.Until(s => Harness.PrintedSince(mark).Contains(
                "[purchase report] app: CompressPDF, item: proversion, success: True"), "the report");
        }
    }
}
