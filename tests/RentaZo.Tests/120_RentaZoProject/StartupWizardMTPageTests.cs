using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Project.Dialogs;
using Xunit;

namespace RentaZo.Tests
{
    public class StartupWizardMTPageTests
    {
        // An MT plug-in row of the start-up wizard's MT page, for a plug-in that is not configured yet: ticking it opens the
        // plug-in's options, and when the plug-in is still not configured after them, the box is unticked again and the
        // plug-in stays disabled.
        [Fact]
        public void TickingAnUnconfiguredPlugin_OpensItsOptions_AndLeavesItUnticked() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                var plugin = new UnconfiguredPlugin();
                var info = new RentaZo.TranslationEnvironment.MT.MTPluginInfo(plugin) { Enabled = false };
                using (var row = new StWizMTInfoControl(info))
                {
                    var box = (CheckBox)row.Controls.Find("chkEnabled", true).Single();
                    box.Checked = true;
                    Assert.Equal(1, plugin.OptionsShown);
                    Assert.False(box.Checked);
                    Assert.False(info.Enabled);
                }
            }
        });

        private class UnconfiguredPlugin : RentaZo.MTInterfaces.IPluginDirector, RentaZo.Addins.Common.Framework.IModule, RentaZo.Addins.Common.Framework.IModuleEx
        {
            public int OptionsShown;
            public RentaZo.MTInterfaces.IEnvironment Environment { set { } }
            public Image DisplayIcon { get; } = new Bitmap(16, 16);
            public string FriendlyName => "Unconfigured MT";
            public string PluginID => "unconfigured-mt";
            public string CopyrightText => "";
            public bool BatchSupported => true;
            public bool InteractiveSupported => true;
            public bool IsLanguagePairSupported(string srcLangName, string trgLangName) => true;
            public void ShowOptionsForm(Form parentForm) => OptionsShown++;
            public RentaZo.MTInterfaces.IEngine CreateEngine(string srcLangName, string trgLangName) => null;
            public void Initialize(RentaZo.Addins.Common.Framework.IModuleEnvironment env) { }
            public void Cleanup() { }
            public bool IsActivated => true;
            public bool PluginConfigured => false;
            public bool PluginEnabled { get; set; }
        }
    }
}
