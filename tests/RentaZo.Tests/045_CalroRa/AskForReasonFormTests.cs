using System.Windows.Forms;
using CalroRa.CustomInno;
using Xunit;

namespace RentaZo.Tests
{
    public class AskForReasonFormTests
    {
        // Send waits for a reason to be picked; Skip closes the dialog.
        [Fact]
        public void Skip_ClosesTheDialog()
        {
            var form = new AskForReasonForm();
            form.Show();
            Assert.False(form.Controls["btnSend"].Enabled);
            ((Button)form.Controls["btnSkip"]).PerformClick();
            Assert.True(form.IsDisposed);
        }
    }
}
