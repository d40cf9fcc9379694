/*
 * Runs the library tab end to end on a harness phone. Each test compresses one or two text-page
 * PDFs through PhoneWithFile and Compress, then drives the screen by entering commands, tapping
 * labels and answering prompts. It checks the rendered screen text, the output printed after a
 * mark, the files in the app data directory and Settings.AllFiles. Row actions go through the
 * ImageButton on a file's row, whose popup offers Email File, Share File and Delete, and
 * destructive actions are checked first with a No answer and then with Yes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CompressPDF.Host;
using CompressPDF.Utils;
using Xamarin.Forms;
using Xunit;

namespace CompressPDF.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Starts a phone and compresses one text page under the given name, returning the phone
        /// and the path the compressed file is expected at: the app data directory joined with that
        /// same name.
        /// </summary>
        private static async Task<(Phone Phone, string Path)> PhoneWithFile(string name)
        {
            var phone = Harness.StartPhone();
            await phone.Compress(Harness.Pdf(name, Harness.TextPage));
            return (phone, Path.Combine(phone.AppDataDirectory, name));
        }

        [Fact]
        public async Task LibraryTab_ShowsLoadingThenListsTheFilesNewestFirst()
        {
            var (phone, _) = await PhoneWithFile("first.pdf");
            await phone.Compress(Harness.Pdf("second.pdf", Harness.TextPage));
            var pages = new List<string>();
            // The page events are hooked only after both files are compressed, so the list records
            // just the tab switches; "+" marks a page appearing and "-" one disappearing.
            phone.App.PageAppearing += (sender, page) => pages.Add("+" + page.GetType().Name);
            phone.App.PageDisappearing += (sender, page) => pages.Add("-" + page.GetType().Name);

            await phone.Enter("tab 1");
            await phone.Enter("tab 2");

            // Waiting for the popup to close means loading has finished and the list is drawn.
            var screen = await phone.Until(s => !s.Contains("-- popup --"), "the list");
            // The expected order has ProgressDialog appear before LibraryPage and disappear after
            // it, so the loading popup covers the library while its list is built.
            Assert.Equal(new[] { "-LibraryPage", "+AddFilePage", "-AddFilePage", "+ProgressDialog", "+LibraryPage", "-ProgressDialog" }, pages);
            // The pattern takes today's date and any two-digit time, so the rows must have been
            // written today; sizes and percentages are matched loosely, and a minus sign is
            // allowed for a file that grew.
            var date = $@"{DateTime.Now:MMM dd, yyyy} at \d\d:\d\d";
            // second.pdf is listed above first.pdf because it was compressed later.
            Assert.Matches($@"\] second\.pdf  {date} [\d.]+ KB \(saved -?\d+%\)  \[\d+\] ImageButton\n" +
                           $@"\[\d+\] first\.pdf  {date} [\d.]+ KB \(saved -?\d+%\)  \[\d+\] ImageButton\n", screen);
        }

        [Fact]
        public async Task TappingARow_OpensItsFile()
        {
            var (phone, path) = await PhoneWithFile("first.pdf");
            var mark = Harness.Mark();

            await phone.Tap("first.pdf");

            Assert.Contains($"[open] {path}\n", Harness.PrintedSince(mark));
        }

        [Fact]
        public async Task EmailFile_ComposesAMailWithTheFileOrSaysItFailed()
        {
            var (phone, path) = await PhoneWithFile("first.pdf");
            var mark = Harness.Mark();

            // Passing the row's name with "ImageButton" picks the button on that row rather than
            // any other row's button.
            await phone.Tap("ImageButton", "first.pdf");
            Assert.Equal("-- popup --\n[1] Email File\n[2] Share File\n[3] Delete\n", await phone.Screen());
            await phone.Tap("Email File");

            var printed = Harness.PrintedSince(mark);
            Assert.Contains("[email] subject: first.pdf\n", printed);
            Assert.Contains("Compressed and sent by <a href='https://play.google.com/store/apps/details?id=com.example.compresspdf'>CompressPDF</a>", printed);
            Assert.Contains($"[email] attachment: {path}\n", printed);

            // Removing the file from disk while its row stays makes the second attempt fail, which
            // must show the error message instead of a mail.
            File.Delete(path);
            await phone.Tap("ImageButton", "first.pdf");
            await phone.Tap("Email File");
            await phone.Until("Failed to email file. Please try again.");
        }

        [Fact]
        public async Task ShareFile_SharesTheFile()
        {
            var (phone, path) = await PhoneWithFile("first.pdf");
            var mark = Harness.Mark();

            await phone.Tap("ImageButton", "first.pdf");
            await phone.Tap("Share File");

            Assert.Contains($"[share] Share File: {path}\n", Harness.PrintedSince(mark));
        }

        [Fact]
        public async Task Delete_RemovesTheFileAndItsRowOnlyWhenConfirmed()
        {
            var (phone, path) = await PhoneWithFile("first.pdf");

            await phone.Tap("ImageButton", "first.pdf");
            await phone.Tap("Delete");
            // After No, both the file on disk and its row must remain.
            await phone.Answer("Are you sure you want to delete this file?", "No");
            Assert.True(File.Exists(path));
            Assert.Contains("first.pdf", await phone.Screen());

            await phone.Tap("ImageButton", "first.pdf");
            await phone.Tap("Delete");
            await phone.Answer("Are you sure you want to delete this file?", "Yes");
            await phone.Until(s => !s.Contains("first.pdf"), "the list without the file");
            Assert.False(File.Exists(path));
            // Settings.AllFiles must be empty as well, so a confirmed delete removes the stored
            // record and not just the file.
            Assert.Empty(Settings.AllFiles);
        }

        [Fact]
        public async Task ClearAll_DeletesEveryFileOnlyWhenConfirmed()
        {
            var (phone, path) = await PhoneWithFile("first.pdf");
            await phone.Compress(Harness.Pdf("second.pdf", Harness.TextPage));

            await phone.Tap("Clear All");
            await phone.Answer("Are you sure you want to clear all files?", "No");
            // After No, both compressed files are still in the directory.
            Assert.Equal(2, Directory.GetFiles(phone.AppDataDirectory).Length);

            await phone.Tap("Clear All");
            await phone.Answer("Are you sure you want to clear all files?", "Yes");
            // "saved" only appears in a row's size text, so its absence means no rows are left.
            await phone.Until(s => !s.Contains("saved"), "an empty list");
            Assert.Empty(Directory.GetFiles(phone.AppDataDirectory));
            Assert.Empty(Settings.AllFiles);
        }
    }
}
