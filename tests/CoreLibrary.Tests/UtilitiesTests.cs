using System.Globalization;
using GroundhogApp;
using Xunit;

namespace CoreLibrary.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void FormatBytesDividesUntilBelow1024OrTB()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("1023.00 B", Utilities.FormatBytes(1023));
            Assert.Equal("1.50 KB", Utilities.FormatBytes(1536));
            Assert.Equal("1024.00 TB", Utilities.FormatBytes(1L << 50));
        }
    }
}
