/*
 * Uploads bytes under a file name, returning a string, and downloads a cloud file's bytes, each
 * with optional progress reporting.
 */
using System;
using System.Threading.Tasks;

namespace CompressPDF.Services.Firebase
{
    public interface IFirebaseStorageService
    {
        Task<string> AddFile(string fileName, byte[] content, Action<int> progressChanged = null);

        Task<byte[]> DownloadFile(string cloudFile, IProgress<DownloadBytesProgress> progressReporter);
    }
}
