using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Xunit;

namespace RentaZo.Tests
{
    public class DevExpressStandInTests
    {
        [Fact]
        public void RibbonGroupButtonClickRaisesItemClick()
        {
            using (var form = new RibbonForm())
            {
                var ribbon = new RibbonControl();
                var page = new RibbonPage("Edit");
                var group = new RibbonPageGroup("Clipboard");
                var paste = new BarButtonItem { Caption = "Paste" };
                ItemClickEventArgs clicked = null;
                paste.ItemClick += (s, e) => clicked = e;
                ribbon.Pages.Add(page);
                page.Groups.Add(group);
                var link = group.ItemLinks.Add(paste);
                form.Controls.Add(ribbon);
                form.Ribbon = ribbon;
                form.Show();

                var button = ProgramStart.Descendants(ribbon).OfType<Button>().Single(b => b.Text == "Paste");
                button.PerformClick();

                Assert.Same(paste, clicked.Item);
                Assert.Same(link, clicked.Link);
                Assert.Same(ribbon, paste.Manager.Form);
            }
        }
    }
}
