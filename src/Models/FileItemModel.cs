/*
 * Represents a stored file whose identity is its path, and formats its size saving, page count and
 * creation time for display. The display-only properties are skipped by JSON serialization.
 */
using System;
using CompressPDF.Utils;
using Newtonsoft.Json;

namespace CompressPDF.Models
{
    public class FileItemModel
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long CompressedFileSize { get; set; }
        public long OriginalFileSize { get; set; }
        public int PageCount { get; set; }
        public DateTime CreatedDate { get; set; }

        [JsonIgnore] public string DisplayFileSize => DisplayCompressedFileSize();

        /// <summary>
        /// The plural suffix is added only above one page, so 1 gives "1 page" and 3 gives "3
        /// pages".
        /// </summary>
        [JsonIgnore] public string DisplayPageCount => $"{PageCount} page{(PageCount > 1 ? "s" : "")}";

        [JsonIgnore]
        public string DisplayCreatedDate =>
            $"{CreatedDate.ToLocalTime():MMM dd, yyyy} at {CreatedDate.ToLocalTime():HH:mm}";

        /// <summary>
        /// Equality and hash code both use FilePath alone, so two items with the same path match
        /// even when their sizes or dates differ.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null) return false;

            var objIn = o as FileItemModel;

            return objIn != null && string.Equals(FilePath, objIn.FilePath);
        }

        public override int GetHashCode()
        {
            return FilePath?.GetHashCode() ?? 0;
        }

        private string DisplayCompressedFileSize()
        {
            // Without an original size there is nothing to compare against, so only the compressed
            // size is shown.
            if (OriginalFileSize <= 0) return CompressedFileSize.ToDisplaySize() ?? "";
            // For 1000 original and 250 compressed bytes this gives 75, shown as "saved 75%".
            var percent = Convert.ToInt32((OriginalFileSize - CompressedFileSize) * 100.0f / OriginalFileSize);
            return $"{CompressedFileSize.ToDisplaySize()} (saved {percent}%)";
        }
    }
}
