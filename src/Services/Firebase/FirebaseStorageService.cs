/*
 * Moves file bytes to and from cloud storage. AddFile uploads a byte array under a name and
 * reports the upload percentage. DownloadFile streams a file from a URL into memory while
 * reporting DownloadBytesProgress snapshots. Both methods log exceptions and return an empty value
 * instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Firebase.Storage;

namespace CompressPDF.Services.Firebase
{
    public class FirebaseStorageService : IFirebaseStorageService
    {
        public async Task<string> AddFile(string fileName, byte[] content, Action<int> progressChanged = null)
        {
            try
            {
                var task = new FirebaseStorage("YOUR_FIREBASE_STORAGE_BUCKET")
                    .Child(fileName)
                    .PutAsync(new MemoryStream(content));

                // The plugin's progress percentage is forwarded to the optional callback, and with
                // no callback the events are ignored.
                task.Progress.ProgressChanged += (sender, progress) => { progressChanged?.Invoke(progress.Percentage); };

                return await task;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            // Reached only after an exception, so an empty string means the upload failed.
            return string.Empty;
        }

        public async Task<byte[]> DownloadFile(string cloudFile,
            IProgress<DownloadBytesProgress> progressReporter)
        {
            try
            {
                var receivedBytes = 0;

                using (var client = new WebClient())
                using (var stream = await client.OpenReadTaskAsync(cloudFile))
                {
                    using (var ms = new MemoryStream())
                    {
                        var buffer = new byte[4096];
                        // The total comes from the Content-Length header. If that header is
                        // missing or not a number, parsing throws and the method returns an empty
                        // array.
                        var totalBytes = int.Parse(client.ResponseHeaders[HttpResponseHeader.ContentLength]);

                        while (true)
                        {
                            var bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                            // A zero-byte read marks the end of the stream.
                            if (bytesRead == 0)
                            {
                                await Task.Yield();
                                break;
                            }

                            ms.Write(buffer, 0, bytesRead);

                            receivedBytes += bytesRead;
                            if (progressReporter != null)
                            {
                                // A snapshot is reported after every chunk. For an 8192-byte file,
                                // the second 4096-byte read reports 8192 of 8192.
                                var args = new DownloadBytesProgress(cloudFile, receivedBytes,
                                    totalBytes);
                                progressReporter.Report(args);
                            }
                        }

                        return ms.ToArray();
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            return new byte[0];
        }
    }

    public class DownloadBytesProgress
    {
        public DownloadBytesProgress(string fileName, int bytesReceived, int totalBytes)
        {
            Filename = fileName;
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }

        public int TotalBytes { get; private set; }
        public int BytesReceived { get; private set; }

        /// <summary>
        /// For 2048 of 4096 bytes this gives 50, with the float result rounded to an integer.
        /// </summary>
        public int PercentComplete => Convert.ToInt32(BytesReceived * 100.0f / TotalBytes);

        public string Filename { get; private set; }

        /// <summary>
        /// True once the received count equals the Content-Length total.
        /// </summary>
        public bool IsFinished => BytesReceived == TotalBytes;
    }
}
