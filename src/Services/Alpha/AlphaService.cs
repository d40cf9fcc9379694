/*
 * Calls a remote PDF service over HTTP GET, building query URLs on a base address. That address
 * comes from an environment variable, with a built-in default when the variable is unset. JSON
 * results are read through one shared HttpClient.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CompressPDF.Models;
using CompressPDF.Utils;
using Newtonsoft.Json;

namespace CompressPDF.Services.Alpha
{
    public class AlphaService : IAlphaService
    {
        private static readonly string BaseUrl = Environment.GetEnvironmentVariable("ALPHA_SERVICE_URL") ?? "https://pdf-service.example/api/alpha/";
        
        public AlphaService()
        {
            // Only the first instance creates the shared client, with a ten-minute timeout, and
            // later instances reuse it.
            if (Singleton<HttpClient>.Instance == null)
            {
                Singleton<HttpClient>.Instance = new HttpClient
                {
                    Timeout = TimeSpan.FromMinutes(10)
                };
            }
        }

        public async Task<CompressPdfModel> CompressPdf(string blobUri, bool includeSuggestion = false)
        {
            // The blob URI is escaped because it is itself a URL placed inside the query string.
            var uri = new Uri($"{BaseUrl}compresspdf?bloburi={Uri.EscapeDataString(blobUri)}&includeSuggestion={includeSuggestion}");
            return await GetApiResult<CompressPdfModel>(uri).ConfigureAwait(false);
        }

        public async Task PurchaseReport(string appName, string itemName, bool success, string message = "")
        {
            var uri = new Uri($"{BaseUrl}PurchaseReport?appName={appName}&itemName={itemName}&success={success}&message={message}");
            await Singleton<HttpClient>.Instance.GetAsync(uri).ConfigureAwait(false);
        }

        private async Task<T> GetApiResult<T>(Uri uri)
        {
            // Stays at default, which is null for reference types, when the status is unsuccessful
            // or any exception occurs, so callers must check for it.
            T result = default;

            try
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                var httpResponseMessage = await Singleton<HttpClient>
                    .Instance.GetAsync(uri)
                    .ConfigureAwait(false);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var jsonContent = await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
                    result = JsonConvert.DeserializeObject<T>(jsonContent);
                }
                else
                {
                    Console.WriteLine($"GetResult GetAsync ERROR. Uri: {uri}. StatusCode: {httpResponseMessage.StatusCode}");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }

            return result;
        }
    }
}
