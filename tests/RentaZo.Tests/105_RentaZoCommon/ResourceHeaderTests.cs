using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common.LightResources.KeyboardShortcuts;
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

        // A shortcuts file as the handler loads it: items written one right after another are each read, and an item
        // with no key is left out without failing the load.
        [Theory]
        [InlineData("<Command><Id>Save</Id>" + Key + "</Command><Command><Id>Open</Id>" + Key + "</Command>")]
        [InlineData("<Command><Id>Cut</Id></Command>\n<Command><Id>Save</Id>" + Key + "</Command>\n<Command><Id>Open</Id>" + Key + "</Command>")]
        public void ShortcutsFileLoadsEveryCommandWithAKey(string items)
        {
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>\n<Shortcuts version=\"2.0\">" + items + "</Shortcuts>");
            var data = (KeyboardShortcutDataEx)new KeyboardShortcuts2ResourceHandler().LoadDataContent(new MemoryStream(bytes), null);
            Assert.Equal(new[] { "Save", "Open" }, data.CommandItems.Select(c => c.CommandId));
        }

        const string Key = "<ShortcutKey><KeyCode>83</KeyCode><Modifiers>Ctrl</Modifiers></ShortcutKey>";
    }
}
