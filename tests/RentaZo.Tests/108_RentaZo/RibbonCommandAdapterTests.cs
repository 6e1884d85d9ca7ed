using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework;
using Xunit;

namespace RentaZo.Tests
{
    public class RibbonCommandAdapterTests
    {
        [Fact]
        public void ClickingConnectedRibbonButtonRunsCommand()
        {
            if (RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider == null)
                RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
            using (var form = new RibbonForm())
            {
                string ran = null;
                var command = new Command("Save", (id, p) => { ran = id; return true; }, "File", "Save");
                var ribbon = new RibbonControl();
                var page = new RibbonPage("Home");
                var group = new RibbonPageGroup("File");
                var item = new BarButtonItem { Name = "r_Save" };
                ribbon.Pages.Add(page);
                page.Groups.Add(group);
                group.ItemLinks.Add(item);
                form.Controls.Add(ribbon);
                form.Ribbon = ribbon;
                RibbonBarItemCommandAdapter.Connect(item, command, page, "");
                form.Show();

                ProgramStart.Descendants(ribbon).OfType<Button>().Single(b => b.Tag is BarItemLink l && l.Item == item).PerformClick();
                Assert.Equal("Save", ran);
            }
        }
    }
}
