using Xunit;
namespace BrariVan.Utility.Common.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Format() { Assert.Equal("a1", StringUtility.Format("a{0}", 1)); }
    }
}
