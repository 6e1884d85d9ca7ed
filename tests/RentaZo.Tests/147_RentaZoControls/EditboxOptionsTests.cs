using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Controls.Application.UserSettings;
using Xunit;

namespace RentaZo.Tests
{
    public class EditboxOptionsTests
    {
        // Editor settings stored without a hit order (neither the hit order string nor the older hit order list), read as
        // the program reads its editor settings file: the lookup results come in the default order.
        [Fact]
        public void SettingsWithoutHitOrder_GiveTheDefaultOrder() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                mainWindow.Show();   // the appearance defaults are set on the main window's thread
                string file = Path.Combine(Path.GetTempPath(), "editor" + Guid.NewGuid().ToString("N") + ".xml");
                File.WriteAllText(file, "<?xml version=\"1.0\"?><EditboxOptions />");
                try
                {
                    EditboxOptions options = SerializationHelper.DeserializeXMLFallbackToNullOnError<EditboxOptions>(file);
                    Assert.NotNull(options);
                    Assert.Equal(new[] { HitOrderEnumEx.ManualMT, HitOrderEnumEx.TM, HitOrderEnumEx.TB, HitOrderEnumEx.NonTranslatable,
                        HitOrderEnumEx.VeldeViklation, HitOrderEnumEx.FragAss, HitOrderEnumEx.MT, HitOrderEnumEx.LSC }, options.HitOrderExList.ToArray());
                }
                finally
                {
                    File.Delete(file);
                }
            }
        });
    }
}
