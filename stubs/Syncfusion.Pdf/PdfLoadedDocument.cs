// Stand-in for Syncfusion's PDF library and licence provider (Syncfusion.Xamarin.Pdf and
// Syncfusion.Licensing, not served here): the document is read by PdfPig.
using System;
using System.IO;
using UglyToad.PdfPig;

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument : IDisposable
    {
        private readonly PdfDocument _document;

        /// <summary>
        /// Bytes that are no PDF throw here.
        /// </summary>
        public PdfLoadedDocument(Stream file)
        {
            _document = PdfDocument.Open(file);
        }

        public int PageCount => _document.NumberOfPages;

        public void Dispose()
        {
            _document.Dispose();
        }
    }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>
        /// Takes the key; no key is valid here, so none unlocks anything.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
