/*
 * Turns a blob address into a CompressPdfModel and sends purchase reports, both asynchronously.
 */
using System.Threading.Tasks;
using CompressPDF.Models;

namespace CompressPDF.Services.Alpha
{
    public interface IAlphaService
    {
        Task<CompressPdfModel> CompressPdf(string blobUri, bool includeSuggestion = false);

        Task PurchaseReport(string appName, string itemName, bool success, string message = "");
    }
}
