using System.Windows.Forms;
using RentaZo.TSConfiguration.AutoUpdate;
using Xunit;

namespace RentaZo.Tests
{
    // Mailing on updates needs a valid notification address: apply refuses a wrong one on the
    // address box, before the Task Scheduler is touched.
    public class TSAutoUpdateConfigPageTests
    {
        private class Page : TSAutoUpdateConfigPage { public bool TryApply() => onApply(); }

        [Fact]
        public void Apply_RefusesAWrongNotificationAddress()
        {
            var page = new Page();
            Control find(string name) => page.Controls.Find(name, true)[0];
            ((RadioButton)find("rbSendEmail")).Checked = true;
            ((RentaZo.Controls.EmailSmtpConfigurationControl)find("emailConfigControl")).Value =
                new Bridarix.Utils.Email.EmailSmtpConfiguration { ServerURL = "127.0.0.1", SenderAddress = "sender@example.com" };
            var address = find("tbNotifEmailAddress");
            address.Text = "not an address";
            Assert.False(page.TryApply());
            var errors = (ErrorProvider)typeof(TSAutoUpdateConfigPage).GetField("errorProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            Assert.Equal(find("lblNotifEmailAddress").Text, errors.GetError(address));
        }
    }
}
