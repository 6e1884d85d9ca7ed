using System;
using System.Linq;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using Xunit;

namespace RentaZo.Tests
{
    public class BrivaLorTests
    {
        static string General(string pair) => "<BrivaLorGeneralSettings><UserName>user</UserName><SupportedLanguagePairs><string>" + pair
            + "</string></SupportedLanguagePairs></BrivaLorGeneralSettings>";

        // 096 calls the service only at the address its code names (no address setting), so no run reaches a stand-in: the
        // module manager loads the landed plug-in and the program's MT registry takes it; a pair is supported when the
        // account's saved pairs (from its options form's login check) list it. The mistake: the plug-in not configured,
        // so it supports no pair and the host looks nothing up (no hit, no error).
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
            Assert.Equal("BrivaLor BrivaLor Plugin True False", found);

            var run = new MTPluginRun { PluginId = "BrivaLor", Segments = new[] { "Hello", "Good bye" } }.Run();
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
            var plugin = ClientMTRegistry.Instance.GetPlugins(p => p.PluginID == "BrivaLor").Single();
            var configured = new RentaZo.MTInterfaces.PluginSettings(General("eng-spa"), null);
            AppDomain.CurrentDomain.SetData("found", plugin.PluginID + " " + plugin.FriendlyName + " "
                + plugin.IsLanguagePairSupported(new RentaZo.MTInterfaces.LanguagePairSupportedParams("eng", "spa", configured)) + " " + plugin.IsLanguagePairSupported("eng", "spa"));
        }
    }
}
