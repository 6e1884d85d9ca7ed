using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using Xunit;

namespace RentaZo.Tests
{
    public class DefaultResourcesPageTests
    {
        // Options as its command makes it (the form is built on a thread of its own there): its first page, Default resources,
        // sets the deployed defaults where the user's defaults lack them, so the page opens and every language in the list has
        // segmentation rules.
        [Fact]
        public void DefaultResourcesPage_Opens_WithSegmentationRulesForEveryLanguage() => ProgramStart.InProgramFolder(() =>
        {
            using (ProgramStart.Program())
            {
                Type type = typeof(RentaZo.Project.GlobalSettingsForm);
                using (var form = (Form)System.Activator.CreateInstance(type, true))
                {
                    type.GetMethod("ConstructForm", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { form, "", "", "", null });
                    form.Show();
                    var pages = (ListBox)typeof(RentaZo.Controls.Settings.SettingsForm).GetField("listBoxSettings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    pages.SelectedIndex = 0;
                    var tabs = (TabControl)typeof(RentaZo.Controls.Settings.SettingsForm).GetField("tabControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Assert.Single(tabs.TabPages[0].Controls.OfType<RentaZo.Project.GlobalSettings.DefaultClientResourcesControl>());
                }
                var rules = ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang("SegRules", DefaultResourcesMode.Client);
                Assert.Empty(RentaZo.Languages.LanguageData.Languages.Where(lang => rules.GetSingleResource(lang) == null));
            }
        });
    }
}
