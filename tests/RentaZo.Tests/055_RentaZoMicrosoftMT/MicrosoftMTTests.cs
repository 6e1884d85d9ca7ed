using System;
using System.Linq;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using Xunit;

namespace RentaZo.Tests
{
    public class MicrosoftMTTests
    {
        // 055 calls the service only at addresses its code names (no address setting), so no run reaches a stand-in: the
        // module manager loads the landed plug-in, the program's MT registry takes it by the older director contract, and
        // the mistake: the plug-in not configured (no saved languages), so it supports no pair and the host looks nothing
        // up (no hit, no error).
        [Fact]
        public void LoadedByTheHostAndUnconfiguredSupportsNoPair()
        {
            string found = PluginHost.WithLandedPlugins(() =>
            {
                var domain = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    domain.DoCallBack(Registered);
                    return (string)domain.GetData("found");
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            });
            Assert.Equal("MicrosoftMT False", found);

            var run = new MTPluginRun { PluginId = "MicrosoftMT", Segments = new[] { "Hello", "Good bye" } }.Run();
            Assert.Equal(new string[2], run.Translations);
            Assert.Empty(run.Errors);
        }

        private static void Registered()
        {
            ProgramStart.Resources();
            var devConfig = RentaZo.Project.Services.ClientDevConfig.Instance;
            devConfig.LoadUnsignedPlugins = true;
            RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetClientDevConfig(devConfig);
            RentaZo.Common.Framework.Modules.ModuleManager.Initialize(new RentaZo.Controls.UnsignedPluginApprove(), new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient());
            var plugin = ClientMTRegistry.Instance.GetPlugins(p => p.PluginID == "MicrosoftMT").Single();
            AppDomain.CurrentDomain.SetData("found", plugin.PluginID + " " + plugin.IsLanguagePairSupported("eng", "ger"));
        }
    }
}
