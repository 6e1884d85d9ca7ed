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

        [Fact]
        public void LoadingEmptyShortcutListFinishes()
        {
            var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<KeyboardShortcuts/>"));
            var load = System.Threading.Tasks.Task.Run(() => new KeyboardShortcutsResourceHandler().LoadDataContent(stream, null));
            Assert.True(load.Wait(10000));
        }
    }
}
