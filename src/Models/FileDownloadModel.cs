/*
 * Describes a downloadable file by name, URI, current size and size before compression.
 */
namespace CompressPDF.Models
{
    public class FileDownloadModel
    {
        public string FileName { get; set; }
        public string FileUri { get; set; }
        public long FileSize { get; set; }
        public long OriginalFileSize { get; set; }
    }
}
