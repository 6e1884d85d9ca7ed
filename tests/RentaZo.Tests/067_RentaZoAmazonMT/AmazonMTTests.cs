using System;
using System.Linq;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using Xunit;

namespace RentaZo.Tests
{
    public class AmazonMTTests
    {
        // 067 calls the service only at the address its code builds (translate.<region>.amazonaws.com, no address
        // setting), so no run reaches a stand-in: the module manager loads the landed plug-in and the program's MT
        // registry lists it under its id and name.
        [Fact]
        public void LoadedAndListedByTheHost()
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
            Assert.Equal("AmazonMT Amazon Translate", found);
        }

        private static void Registered()
        {
            ProgramStart.Resources();
            var devConfig = RentaZo.Project.Services.ClientDevConfig.Instance;
            devConfig.LoadUnsignedPlugins = true;
            RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetClientDevConfig(devConfig);
            RentaZo.Common.Framework.Modules.ModuleManager.Initialize(new RentaZo.Controls.UnsignedPluginApprove(), new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient());
            var plugin = ClientMTRegistry.Instance.GetPlugins(p => p.PluginID == "AmazonMT").Single();
            AppDomain.CurrentDomain.SetData("found", plugin.PluginID + " " + plugin.FriendlyName);
        }
    }
}
