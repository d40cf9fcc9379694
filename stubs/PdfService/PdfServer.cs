// Stand-in for Firebase Storage and the compression service that the app calls: it keeps uploaded
// objects in memory behind token-signed download links, compresses PDFs with Ghostscript and records
// purchase reports. Start it bound to loopback: dotnet run --project stubs/PdfService -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace PdfService
{
    public static class PdfServer
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var objects = new ConcurrentDictionary<string, (string Token, byte[] Content)>();

            string Store(HttpRequest request, string path, byte[] content)
            {
                var token = Guid.NewGuid().ToString();
                objects[path] = (token, content);
                // The upload is answered with this link as plain text, whereas Firebase Storage
                // answers with the object's metadata as JSON, from which the client builds the
                // link with its token.
                return $"{request.Scheme}://{request.Host}/storage/{path}?alt=media&token={token}";
            }

            byte[] Read(string path, string token) =>
                objects.TryGetValue(path, out var stored) && stored.Token == token ? stored.Content : null;

            app.MapPost("/storage/{bucket}/{name}", async (string bucket, string name, HttpRequest request) =>
            {
                var body = new MemoryStream();
                await request.Body.CopyToAsync(body);
                return Store(request, $"{bucket}/{name}", body.ToArray());
            });

            app.MapGet("/storage/{bucket}/{name}", (string bucket, string name, HttpRequest request) =>
                Read($"{bucket}/{name}", request.Query["token"]) is { } content
                    ? Results.Bytes(content, "application/pdf")
                    : Results.NotFound());

            app.MapGet("/api/alpha/compresspdf", async (string bloburi, bool includeSuggestion, HttpRequest request) =>
            {
                var path = Uri.TryCreate(bloburi, UriKind.Absolute, out var uri) && uri.AbsolutePath.StartsWith("/storage/")
                    ? uri.AbsolutePath.Substring("/storage/".Length)
                    : "";
                var original = Read(path, HttpUtility.ParseQueryString(uri?.Query ?? "")["token"]);
                if (original == null)
                    return Results.NotFound();
                if (!original.AsSpan().StartsWith("%PDF-"u8))
                    return Results.UnprocessableEntity("The object is no PDF.");

                var normal = await Compress(original, "/ebook");
                var best = includeSuggestion ? await Compress(original, "/screen") : normal;
                if (normal == null || best == null)
                    return Results.UnprocessableEntity("Ghostscript cannot read the PDF.");

                return Results.Json(new
                {
                    FileUrl = Store(request, Path.ChangeExtension(path, null) + "-compressed.pdf", normal),
                    OriginalSize = original.Length,
                    NormalCompressSize = normal.Length,
                    BestCompressSize = best.Length
                });
            });

            app.MapGet("/api/alpha/PurchaseReport", (string appName, string itemName, bool success, string message) =>
            {
                Console.WriteLine($"[purchase report] app: {appName}, item: {itemName}, success: {success}, message: {message}");
                return Results.Ok();
            });

            return app;
        }

        /// <summary>
        /// Ghostscript's pdfwrite with the given PDFSETTINGS; null when Ghostscript cannot read the input.
        /// </summary>
        private static async Task<byte[]> Compress(byte[] pdf, string settings)
        {
            var input = Path.GetTempFileName();
            var output = Path.GetTempFileName();
            try
            {
                await File.WriteAllBytesAsync(input, pdf);
                var gs = Process.Start(new ProcessStartInfo("gs", new[]
                {
                    "-q", "-dNOPAUSE", "-dBATCH", "-dSAFER", "-sDEVICE=pdfwrite", $"-dPDFSETTINGS={settings}",
                    $"-sOutputFile={output}", input
                }) { RedirectStandardOutput = true, RedirectStandardError = true });
                var messages = gs.StandardOutput.ReadToEndAsync();
                var errors = gs.StandardError.ReadToEndAsync();
                await gs.WaitForExitAsync();
                await Task.WhenAll(messages, errors);
                return gs.ExitCode == 0 ? await File.ReadAllBytesAsync(output) : null;
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }
    }
}
