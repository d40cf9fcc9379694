using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CompressPDF.Services.Alpha;
using CompressPDF.Services.Firebase;
using CompressPDF.Utils;
using CompressPDF.ViewModels;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace CompressPDF.Tests
{
    public class CompressTests
    {
        [Fact]
        public async Task NewFile_UploadsCompressesAndDownloadsThroughTheAdIntoTheLibrary()
        {
            var phone = Harness.StartPhone();
            var pdf = Harness.Pdf("report.pdf", Harness.ImagePage + Harness.ImagePage);
            var percentages = new List<int>();
            var viewModel = (AddFileViewModel) phone.Tabs.Children[0].BindingContext;
            // Records the upload percentage at every property change, so the test can check that
            // 100 was reached at some point, whatever order the changes came in.
            viewModel.PropertyChanged += (sender, args) => percentages.Add(viewModel.UploadPercentage);
            var mark = Harness.Mark();

            await phone.Pick(pdf);
            var screen = await phone.Until("File is compressed");
            Assert.Contains($"report.pdf\n{new FileInfo(pdf).Length.ToDisplaySize()}\n", screen);
            // A free user sees the compressed size with a PRO pitch and two numbered buttons; the
            // bracketed digits are tap numbers that can differ between screens, so they are
            // matched loosely.
            Assert.Matches(@"\nYour file is compressed to [\d.]+ KB Upgrade to PRO version to compress up to [\d.]+ KB\n" +
                           @"\[\d\] GO TO PRO \(\)\n\[\d\] DOWNLOAD \([\d.]+ KB\)\n", screen);
            Assert.Contains("File is uploading...", Harness.PrintedSince(mark));
            Assert.Contains(100, percentages);

            await phone.Tap("DOWNLOAD");
            // The download plays the rewarded video first; the text "(saved " shows that the file
            // now has a row in the library.
            screen = await phone.Until("(saved ");
            Assert.Contains("[ad] rewarded video played", Harness.PrintedSince(mark));
            Assert.Contains("<Library>", screen);
            var file = Settings.AllFiles.Single();
            Assert.Equal(Path.Combine(phone.AppDataDirectory, "report.pdf"), file.FilePath);
            // The stored file is the compressed copy, so its size on disk must equal
            // CompressedFileSize, while OriginalFileSize must equal the size of the picked file.
            Assert.Equal(new FileInfo(file.FilePath).Length, file.CompressedFileSize);
            Assert.Equal(new FileInfo(pdf).Length, file.OriginalFileSize);
            Assert.Equal(2, file.PageCount);
            // Back on the first tab, the form is empty again and ready for the next file.
            await phone.Enter("tab 1");
            Assert.Contains("Tap to add files for compress", await phone.Screen());
        }

        [Fact]
        public async Task NewFile_SaysAFileThatCannotShrinkIsAlreadyOptimized()
        {
            var phone = Harness.StartPhone();

            await phone.Pick(Harness.Pdf("note.pdf", Harness.TextPage));

            // A single text page cannot get smaller, so the app shows its already-optimized
            // message instead of a size; the text is matched exactly as the app writes it.
            Assert.Contains("File is compressed\nHey! Your file aready optimzed\n", await phone.Until("File is compressed"));
        }

        [Fact]
        public async Task NewFile_ForAProUserDownloadsAtOnceWithoutAdOrPitch()
        {
            CrossInAppBilling.Current.Purchases.Add(new InAppBillingPurchase { ProductId = "proversion", State = PurchaseState.Purchased });
            try
            {
                var phone = Harness.StartPhone();
                await phone.Until("CompressPDF (PRO)");
                var mark = Harness.Mark();

                await phone.Pick(Harness.Pdf("report.pdf", Harness.ImagePage));

                await phone.Until("(saved ");
                Assert.DoesNotContain("[ad]", Harness.PrintedSince(mark));
                // The label is read on the UI thread through Invoke; for a PRO user it holds bold
                // markup around the size and has no pitch.
                var result = await phone.Invoke(() => phone.Tabs.Children[0].FindByName<Label>("lblResult").Text);
                Assert.Matches(@"^Your file is compressed to <b>[\d.]+ KB</b>$", result);
            }
            finally
            {
                CrossInAppBilling.Current.Purchases.Clear();
            }
        }

        [Fact]
        public async Task NewFile_StopsWhenStorageIsDeniedOrThePickIsCancelled()
        {
            var phone = Harness.StartPhone();
            var start = await phone.Screen();

            // The first tap asks for the permission; denying it brings up the denial alert, and
            // the screen is then as it was at the start.
            await phone.Tap("ic_add");
            await phone.Answer("** Permission **", "Deny");
            await phone.Answer("** External Storage Denied **", "OK");
            Assert.Equal(start, await phone.Screen());

            // After a denial the rationale call answers true, so the second tap explains the need
            // first; an empty answer to the picker cancels the pick.
            await phone.Tap("ic_add");
            await phone.Answer("Need Storage Permission", "OK");
            await phone.Answer("** Permission **", "Allow");
            await phone.Answer("** Pick a file **", "");
            Assert.Equal(start, await phone.Screen());
        }

        [Fact]
        public async Task NewFile_AlertsAndStopsWhenTheUploadTheCompressionOrTheDownloadFails()
        {
            var phone = Harness.StartPhone();
            var viewModel = (AddFileViewModel) phone.Tabs.Children[0].BindingContext;
            var pdf = Harness.Pdf("report.pdf", Harness.TextPage);
            // A text file with a .pdf ending gets past the pick but cannot be compressed.
            var notPdf = Path.ChangeExtension(pdf, ".txt.pdf");
            File.WriteAllText(notPdf, "notes");
            var mark = Harness.Mark();

            // With storage pointed at port 1 on loopback, the upload fails; the finally block
            // restores the server so the later steps and tests can reach it.
            Environment.SetEnvironmentVariable("FIREBASE_STORAGE_URL", "http://127.0.0.1:1");
            try
            {
                await phone.Pick(pdf);
                await phone.Answer("** Upload Failed **", "OK");
            }
            finally
            {
                Environment.SetEnvironmentVariable("FIREBASE_STORAGE_URL", Harness.ServerUrl);
            }
            Assert.DoesNotContain("compresspdf", Harness.PrintedSince(mark));

            await phone.Pick(notPdf);
            await phone.Answer("** Compression Failed **", "OK");

            await phone.Pick(pdf);
            await phone.Until("File is compressed");
            // Changing the download address makes only the download fail, after a successful
            // upload and compression.
            viewModel.FileDownload.FileUri += "x";
            await phone.Tap("DOWNLOAD");
            await phone.Answer("** Download Failed **", "OK");

            // None of the three failures leaves a file or a library entry behind, and none of them
            // reaches the app's error output.
            Assert.Empty(Directory.GetFiles(phone.AppDataDirectory));
            Assert.Empty(Settings.AllFiles);
            Assert.DoesNotContain("[app error]", Harness.PrintedSince(mark));
        }

        [Fact]
        public async Task NewFile_NumbersATakenName()
        {
            var phone = Harness.StartPhone();
            var pdf = Harness.Pdf("report.pdf", Harness.TextPage);

            await phone.Compress(pdf);
            await phone.Compress(pdf);

            // A second copy of a taken name gets " (1)" before the extension.
            Assert.Equal(new[] { "report.pdf", "report (1).pdf" }, Settings.AllFiles.Select(f => f.FileName));
        }

        [Fact]
        public async Task CompressPdf_AnswersNullForAMissingObjectOrNoPdf()
        {
            Harness.StartPhone();
            // Three bytes stored under a .pdf name give a real storage address whose content is
            // not a PDF.
            var notPdf = await new FirebaseStorageService().AddFile("notes.pdf", new byte[] { 1, 2, 3 });

            // Both a missing storage object and bytes that are not a PDF give null instead of
            // throwing.
            Assert.Null(await new AlphaService().CompressPdf(Harness.ServerUrl + "/storage/bucket/missing.pdf"));
            Assert.Null(await new AlphaService().CompressPdf(notPdf));
        }
    }
}
