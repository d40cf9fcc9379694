// Stand-in for the Firebase Storage client (FirebaseStorage.net, not served here): it uploads to the
// storage stand-in (stubs/PdfService) at the address in the FIREBASE_STORAGE_URL setting.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        private readonly string _bucket;

        public FirebaseStorage(string storageBucket)
        {
            _bucket = storageBucket;
        }

        public FirebaseStorageReference Child(string childRoot)
        {
            // This throws InvalidOperationException when the variable is unset, whereas
            // FirebaseStorage.net needs no setting and always targets Google's Firebase Storage
            // endpoint.
            var server = Environment.GetEnvironmentVariable("FIREBASE_STORAGE_URL")
                         ?? throw new InvalidOperationException("FIREBASE_STORAGE_URL is not set");
            return new FirebaseStorageReference($"{server.TrimEnd('/')}/storage/{_bucket}/{childRoot}");
        }
    }

    public class FirebaseStorageReference
    {
        private readonly string _url;

        internal FirebaseStorageReference(string url)
        {
            _url = url;
        }

        public FirebaseStorageTask PutAsync(Stream stream)
        {
            return new FirebaseStorageTask(_url, stream);
        }
    }

    /// <summary>
    /// Starts the upload at once; awaiting it gives the object's download address.
    /// </summary>
    public class FirebaseStorageTask
    {
        private readonly Task<string> _upload;

        internal FirebaseStorageTask(string url, Stream stream)
        {
            _upload = UploadAsync(url, stream);
        }

        public Progress<FirebaseStorageProgress> Progress { get; } = new Progress<FirebaseStorageProgress>();

        public TaskAwaiter<string> GetAwaiter() => _upload.GetAwaiter();

        private async Task<string> UploadAsync(string url, Stream stream)
        {
            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(url, new UploadContent(stream, Progress)).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                // The response body is returned unchanged as the download address, whereas the
                // library reads the object's metadata and builds the address from its download
                // token.
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }

    public class FirebaseStorageProgress
    {
        public FirebaseStorageProgress(long position, long length)
        {
            Position = position;
            Length = length;
        }

        public long Position { get; }
        public long Length { get; }
        public int Percentage => Length == 0 ? 100 : (int) (Position * 100 / Length);
    }

    /// <summary>
    /// Reports the share of the bytes sent after each chunk.
    /// </summary>
    internal class UploadContent : HttpContent
    {
        private readonly Stream _source;
        private readonly IProgress<FirebaseStorageProgress> _progress;

        public UploadContent(Stream source, IProgress<FirebaseStorageProgress> progress)
        {
            _source = source;
            _progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[16 * 1024];
            int read;
            while ((read = await _source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                await stream.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                _progress.Report(new FirebaseStorageProgress(_source.Position, _source.Length));
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _source.Length;
            return true;
        }
    }
}
