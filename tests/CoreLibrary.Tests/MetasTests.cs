/*
 * Checks that Metas.Clone copies each Meta and the list itself: changing a value and adding an
 * entry in the clone leave the original's single entry unchanged.
 */
using CoreLibrary;
using Xunit;

namespace CoreLibrary.Tests
{
    public class MetasTests
    {
        [Fact]
        public void EditsInTheCloneLeaveTheOriginalAsItWas()
        {
            var metas = new Metas();
            metas.MetaList.Add(new Meta("Depth", "12 m"));

            Metas clone = Metas.Clone(metas);
            clone.MetaList[0].Value = "13 m";
            clone.MetaList.Add(new Meta("", ""));

            Assert.Single(metas.MetaList);
            Assert.Equal("12 m", metas.MetaList[0].Value);
            Assert.Equal("Depth", clone.MetaList[0].Name);
        }
    }
}
