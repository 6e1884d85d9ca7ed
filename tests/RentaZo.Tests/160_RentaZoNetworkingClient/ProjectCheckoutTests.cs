using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using ProjectServer;
using RentaZo.Desktop.Client.QuaroRex;
using RentaZo.Desktop.Client.QuaroRex.Services;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Server.Api.Desktop.Model.Infrastructure;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectCheckoutTests
    {
        [Fact]
        public void OnlineProject_IsListedFromServer_AndCheckedOut()
        {
            var info = new ServerProjectInfo { Guid = Guid.NewGuid(), Name = "Manual", SourceLangCode = "eng", TargetLangCodes = new[] { "ger" } };
            using (var server = new ProjectManagerHost(new[] { new ServerProjectDetailedInfo { ServerProjectInfo = info } }))
            {
                // The desktop API setting points the client at the server; the client is the desktop one (data contracts).
                var sp = new ServiceCollection().AddSingleton(new DesktopApiConfig(server.BaseAddress))
                    .AddHttpClient("DesktopDataContractApi", (p, c) => c.BaseAddress = p.GetRequiredService<DesktopApiConfig>().BaseAddressUri).Services
                    .BuildServiceProvider();
                var asm = typeof(DesktopApiConfig).Assembly;
                var client = (IApiClient)ActivatorUtilities.CreateInstance(sp, asm.GetType("RentaZo.Desktop.Client.QuaroRex.DesktopApiDataContractClient"), NullLoggerFactory.Instance,
                    System.Activator.CreateInstance(asm.GetType("RentaZo.Desktop.Client.QuaroRex.KnownTypesProvider"), true), new DesktopApiSerializationSurrogateProvider());
                IServerProjectManager manager = new ServerProjectManagerService(NullLogger<ServerProjectManagerService>.Instance, client,
                    new CompatibilityServiceThreadUiScopeAwaiter(), null, null, null, null);

                var listed = Assert.Single(manager.ListServerProjectsOfCallingUserForCheckout().Projects);
                Assert.Equal(("Manual", info.Guid), (listed.Name, listed.Guid));

                var checkedOut = manager.GetProjectDetailedInfo2(listed.Guid);
                Assert.Equal(new[] { "ger" }, checkedOut.ServerProjectInfo.TargetLangCodes);
                Assert.ThrowsAny<Exception>(() => manager.GetProjectDetailedInfo2(Guid.NewGuid()));
            }
        }
    }
}
