/*
 * Carries a file URL with its original size and its sizes after normal and best compression.
 */
namespace CompressPDF.Models
{
    public class CompressPdfModel
    {
        public string FileUrl { get; set; }
        public long OriginalSize { get; set; }
        public long NormalCompressSize { get; set; }
        public long BestCompressSize { get; set; }
    }
}
