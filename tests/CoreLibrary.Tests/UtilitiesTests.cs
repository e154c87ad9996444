/*
 * Checks two helpers of GroundhogApp's Utilities by their results: byte counts written with units,
 * and copying a file into a folder.
 */
using System.Globalization;
using System.IO;
using GroundhogApp;
using Xunit;

namespace CoreLibrary.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void FormatBytesDividesUntilBelow1024OrTB()
        {
            // The invariant culture makes the decimal separator a point, so the expected strings
            // hold in any locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("1023.00 B", Utilities.FormatBytes(1023));
            Assert.Equal("1.50 KB", Utilities.FormatBytes(1536));
            // 2^50 bytes is 1024 TB; the test expects TB to be the last unit, so the number stays
            // above 1023.
            Assert.Equal("1024.00 TB", Utilities.FormatBytes(1L << 50));
        }

        [Fact]
        public void CopyToFolderKeepsAnExistingCopyAndThrowsOnAFailedOne()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var source = Path.Combine(dir, "data.txt");
            File.WriteAllText(source, "first");
            var copy = Utilities.CopyToFolder(source, "Connector", dir);
            File.WriteAllText(source, "second");
            // The source now says second, yet the test expects the same path back with the first
            // content kept.
            Assert.Equal(copy, Utilities.CopyToFolder(source, "Connector", dir));
            Assert.Equal("first", File.ReadAllText(copy));
            Assert.Throws<FileNotFoundException>(() => Utilities.CopyToFolder(Path.Combine(dir, "missing.txt"), "Connector", dir));
        }
    }
}
