/*
 * Checks size formatting: ToDisplaySize divides by 1024 per unit up to terabytes with two
 * decimals, and DisplayFileSize appends the saving only when OriginalFileSize is set.
 */
using CompressPDF.Models;
using CompressPDF.Utils;
using Xunit;

namespace CompressPDF.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData(5, "5.00 B")]
        [InlineData(1536, "1.50 KB")]
        [InlineData(3L * 1024 * 1024, "3.00 MB")]
        [InlineData(2048L * 1024 * 1024 * 1024 * 1024, "2048.00 TB")]
        public void ToDisplaySize_DividesBy1024UpToTerabytes(long size, string shown)
        {
            Assert.Equal(shown, size.ToDisplaySize());
        }

        [Fact]
        public void DisplayFileSize_ShowsTheSavingOnlyWhenTheOriginalSizeIsKnown()
        {
            Assert.Equal("1.00 KB", new FileItemModel { CompressedFileSize = 1024 }.DisplayFileSize);
            // 1024 is a quarter of 4096, so 75% was saved.
            Assert.Equal("1.00 KB (saved 75%)", new FileItemModel { CompressedFileSize = 1024, OriginalFileSize = 4096 }.DisplayFileSize);
        }
    }
}
