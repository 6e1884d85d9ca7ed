using System.Windows.Forms;
using RentaZo.DocConverters.Json;
using RentaZo.DocConverters.Json.UI;
using Xunit;

namespace RentaZo.Tests
{
    public class KeyOptionControlTests
    {
        // The key option panel shows a key's options, then no key: the panel is disabled.
        [Fact]
        public void NoKeyDisablesThePanel()
        {
            ProgramStart.Resources();
            using (var control = new KeyOptionControl())
            {
                control.OnChanged += (s, e) => { };
                control.ShowKeyOptions(new KeyOption());
                control.ShowKeyOptions(null);
                Assert.False(((GroupBox)control.Controls.Find("gbCommendContext", true)[0]).Enabled);
            }
        }
    }
}
