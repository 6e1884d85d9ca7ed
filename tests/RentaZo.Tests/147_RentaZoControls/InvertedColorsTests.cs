using System.Drawing;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using Xunit;

namespace RentaZo.Tests
{
    public class InvertedColorsTests
    {
        // In the dark scheme the edited status colour (255, 175, 92) is inverted with reduced contrast: its full red
        // channel becomes 25, not black.
        [Fact]
        public void DarkScheme_StatusColourKeepsReducedContrast() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                mainWindow.Show();   // the appearance defaults are set on the main window's thread
                UIColorSchemeManager.ChangeScheme(UIColorScheme.Inverted, sendMessage: false);
                try
                {
                    Assert.Equal(Color.FromArgb(25, 89, 155).ToArgb(), new ExtendedAppearanceOptions().StatEditedColor.ToArgb());
                }
                finally
                {
                    UIColorSchemeManager.ChangeScheme(UIColorScheme.Default, sendMessage: false);
                }
            }
        });
    }
}
