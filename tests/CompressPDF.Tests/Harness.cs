using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CompressPDF.Host;
using CompressPDF.Utils;
using PdfService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CompressPDF.Tests
{
    /// <summary>
    /// Starts the storage and compression stand-in on a free loopback port, points the app's settings at
    /// it, and drives the stand-in phone through its own lines, as a user does.
    /// </summary>
    public static class Harness
    {
        /// <summary>
        /// A gray 1200x1200 noise picture on four square inches, for a PDF that compresses well.
        /// </summary>
        public const string ImagePage = "/str 1200 string def 72 72 translate 288 288 scale 1200 1200 8 " +
            "[1200 0 0 -1200 0 1200] { 0 1 1199 { str exch rand -16 bitshift 255 and put } for str } image showpage ";

        public const string TextPage = "/Helvetica findfont 24 scalefont setfont 72 700 moveto (Hello) show showpage ";

        private static readonly StringBuilder Printed = new StringBuilder();

        static Harness()
        {
            Console.SetOut(TextWriter.Synchronized(new StringWriter(Printed)));
            var server = PdfServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            ServerUrl = server.Urls.First();
            Environment.SetEnvironmentVariable("FIREBASE_STORAGE_URL", ServerUrl);
            Environment.SetEnvironmentVariable("ALPHA_SERVICE_URL", ServerUrl + "/api/alpha/");
        }

        public static string ServerUrl { get; }

        public static Phone StartPhone() => Phone.Start();

        /// <summary>
        /// What the phone, its device and the server printed since the test's mark.
        /// </summary>
        public static int Mark() { lock (Printed) return Printed.Length; }

        public static string PrintedSince(int mark) { lock (Printed) return Printed.ToString(mark, Printed.Length - mark); }

        public static string Pdf(string name, string postscript)
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            Process.Start("gs", new[] { "-q", "-dNOPAUSE", "-dBATCH", "-sDEVICE=pdfwrite", "-sOutputFile=" + path, "-c", postscript })
                .WaitForExit();
            return path;
        }

        public static Task<string> Until(this Phone phone, string text) => phone.Until(s => s.Contains(text), text);

        public static async Task<string> Until(this Phone phone, Func<string, bool> ready, string what)
        {
            var screen = await phone.Screen();
            for (var i = 0; i < 600 && !ready(screen); i++)
            {
                await Task.Delay(50);
                screen = await phone.Screen();
            }

            Assert.True(ready(screen), $"{what} is not on the screen:\n{screen}");
            return screen;
        }

        /// <summary>
        /// Taps the numbered item whose text holds <paramref name="text"/>, on the line that holds
        /// <paramref name="row"/> where one is named.
        /// </summary>
        public static async Task<string> Tap(this Phone phone, string text, string row = null)
        {
            var line = (await phone.Until(row ?? text)).Split('\n').First(l => l.Contains(row ?? text));
            var item = Regex.Matches(line, @"\[(\d+)\] ([^\[]*)").First(m => m.Groups[2].Value.Contains(text));
            return await phone.Enter("tap " + item.Groups[1].Value);
        }

        public static async Task<string> Answer(this Phone phone, string dialog, string answer)
        {
            await phone.Until(dialog);
            return await phone.Enter(answer);
        }

        /// <summary>
        /// Picks the file with the floating button, allowing storage where it is asked.
        /// </summary>
        public static async Task Pick(this Phone phone, string path)
        {
            await phone.Tap("ic_add");
            if ((await phone.Until("answer:")).Contains("** Permission **"))
                await phone.Enter("Allow");
            await phone.Answer("** Pick a file **", path);
        }

        /// <summary>
        /// The whole New File job for a free user, up to the shown library with one more row.
        /// </summary>
        public static async Task<string> Compress(this Phone phone, string path)
        {
            var rows = Settings.AllFiles.Count + 1;
            await phone.Enter("tab 1");
            await phone.Pick(path);
            await phone.Tap("DOWNLOAD");
            return await phone.Until(s => s.Contains("<Library>") && Regex.Matches(s, "saved").Count == rows, $"row {rows}");
        }
    }
}
