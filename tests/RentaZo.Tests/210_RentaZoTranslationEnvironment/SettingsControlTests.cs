using System.Windows.Forms;
using RentaZo.TranslationEnvironment.GUI;
using Xunit;

namespace RentaZo.Tests
{
    public class SettingsControlTests
    {
        // The list editor of the segmentation and VeldeVik rule pages keeps a name on one line: a line break in the
        // text pasted into the name box is cut out, also a carriage return alone at its end.
        [Fact]
        public void PastedNameKeepsOneLine()
        {
            ProgramStart.Resources();
            using (var control = new SettingsControl())
            {
                var name = (TextBox)control.Controls.Find("txtMain", true)[0];
                name.Text = "Abbreviations\r";
                Assert.Equal("Abbreviations", name.Text);
            }
        }
    }
}
