using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using Xunit;

namespace RentaZo.Tests
{
    public class CommandAdapterTests
    {
        [Fact]
        public void ClickingBoundMenuItemRunsCommand()
        {
            string ran = null;
            var command = new Command("Save", (id, p) => { ran = id; return true; }, "File", "Save");
            var item = new MenuItem("Save");
            MenuItemCommandAdapter.Connect(item, command);

            item.PerformClick();
            Assert.Equal("Save", ran);

            command.IsEnabled = false;
            Assert.False(item.Enabled);
        }
    }
}
