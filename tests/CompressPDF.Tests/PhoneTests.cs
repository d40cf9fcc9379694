/*
 * Checks the app's shell on a freshly started phone: the title, tabs and toolbar on the New File
 * tab, the pages that Rate Us and Privacy open in the browser, and how a lost connection is shown.
 * Results come from the screen or from lines printed after a mark, filtered by their bracketed
 * prefix.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CompressPDF.Tests
{
    public class PhoneTests
    {
        [Fact]
        public async Task Start_ShowsTheNewFilePageUnderTheAppsName()
        {
            var phone = Harness.StartPhone();

            Assert.Equal("== CompressPDF ==\ntabs: <New File>  Library\n[1] Purchase\n[2] Rate Us\n[3] Privacy\n" +
                         "Tap to add files for compress\n[4] ic_add\n", await phone.Screen());
        }

        [Fact]
        public async Task RateUsAndPrivacy_OpenTheirAddresses()
        {
            var phone = Harness.StartPhone();
            var mark = Harness.Mark();

            await phone.Tap("Rate Us");
            await phone.Tap("Privacy");

            // Only "[browser]" lines are kept and rejoined, so other output does not affect the
            // match, and the two taps must open one address each in tap order.
            Assert.Equal("[browser] https://play.google.com/store/apps/details?id=com.example.compresspdf\n" +
                         "[browser] https://privacy.example/compresspdf-privacy\n",
                string.Concat(Harness.PrintedSince(mark).Split('\n').Where(l => l.StartsWith("[browser]")).Select(l => l + "\n")));
        }

        [Fact]
        public async Task Connectivity_ShowsTheLossUnlessAsleep()
        {
            // The mark is taken before the phone starts, so the status bar colour set at start is
            // captured too.
            var mark = Harness.Mark();
            var phone = Harness.StartPhone();

            await phone.Enter("network off");
            await phone.Answer("No Internet Connection", "OK");
            await phone.Enter("network on");
            // While asleep, losing the network must raise no alert.
            await phone.Enter("sleep");
            await phone.Enter("network off");
            Assert.DoesNotContain("No Internet Connection", await phone.Screen());

            await phone.Enter("resume");
            await phone.Enter("network on");
            await phone.Enter("network off");
            await phone.Until("No Internet Connection");

            // Only two entries are the loss colour, so the loss while asleep never recolours the
            // bar, and the last loss after resuming does.
            Assert.Equal(new[] { "#FF388E3C", "#FFFF204F", "#FF388E3C", "#FF388E3C", "#FFFF204F" },
                Harness.PrintedSince(mark).Split('\n').Where(l => l.StartsWith("[status bar] ")).Select(l => l.Substring(13)));
        }
    }
}
