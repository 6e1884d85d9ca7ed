using RentaZo.Common.ResFx;
using Xunit;

namespace RentaZo.Tests
{
    public class ResourceHeaderTests
    {
        // An exported resource is its registration header, a line break, then the data: import skips the header;
        // text without a header stays whole.
        [Fact]
        public void TheExportHeaderIsSkippedBeforeTheData()
        {
            var rm = ResourceManager.Instance;
            Assert.Equal("<Data a=\"1\"/>", rm.SafeGetResourceXmlStringFromString("<RentaZoResource ResourceType=\"X\"><Resource/></RentaZoResource>\r\n<Data a=\"1\"/>"));
            Assert.Equal("<Data/>", rm.SafeGetResourceXmlStringFromString("<Data/>"));
        }
    }
}
