using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Bridarix.Utils.WCF;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using ProjectServer;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Remoting;
using RentaZo.Common.Telemetry.Dependencies;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Desktop.Client.QuaroRex;
using RentaZo.Desktop.Client.QuaroRex.Services;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Project.Synchronization;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using RentaZo.Server.Api.Desktop.Model.Infrastructure;
using Xunit;

namespace RentaZo.Tests
{
    public class ServerProjectCheckoutTests
    {
        // The server's desktop API, found at the stand-in's HTTP address (the program discovers it over HTTPS): the project
        // manager's calls go to the desktop client's data-contract service, as the program's channels send them.
        private class DesktopApi : IDesktopApiConnector
        {
            private readonly IServiceProvider sp;
            public DesktopApi(Uri baseAddress) => sp = new ServiceCollection().AddSingleton(new DesktopApiConfig(baseAddress))
                .AddHttpClient("DesktopDataContractApi", (p, c) => c.BaseAddress = p.GetRequiredService<DesktopApiConfig>().BaseAddressUri).Services
                .BuildServiceProvider();
            public bool CanConnect<TContract>(string serverAddress) => typeof(TContract) == typeof(IServerProjectManager)
                || typeof(TContract) == typeof(RentaZo.Common.Job.IServerJobManager) || typeof(TContract) == typeof(IServerDocumentManager);
            public System.Threading.Tasks.Task<bool> TryAddServer(string serverAddress, bool updateConnectionCache) => System.Threading.Tasks.Task.FromResult(true);
            public TContract CreateClient<TContract>(string serverAddress, AuthorizationClientType clientType, IReadOnlyDictionary<string, object> messageProperties = null)
            {
                var asm = typeof(DesktopApiConfig).Assembly;
                var client = (IApiClient)ActivatorUtilities.CreateInstance(sp, asm.GetType("RentaZo.Desktop.Client.QuaroRex.DesktopApiDataContractClient"), NullLoggerFactory.Instance,
                    System.Activator.CreateInstance(asm.GetType("RentaZo.Desktop.Client.QuaroRex.KnownTypesProvider"), true), new DesktopApiSerializationSurrogateProvider());
                if (typeof(TContract) == typeof(RentaZo.Common.Job.IServerJobManager))
                    return (TContract)(object)new ServerJobManagerService(NullLogger<ServerJobManagerService>.Instance, client, new CompatibilityServiceThreadUiScopeAwaiter());
                if (typeof(TContract) == typeof(IServerDocumentManager))
                    return (TContract)(object)new ServerDocumentManagerService(NullLogger<ServerDocumentManagerService>.Instance, client, new CompatibilityServiceThreadUiScopeAwaiter());
                return (TContract)(object)new ServerProjectManagerService(NullLogger<ServerProjectManagerService>.Instance, client,
                    new CompatibilityServiceThreadUiScopeAwaiter(), null, null, null, null);
            }
        }

        // An online project listed from the server and checked out as a local copy, as the program's
        // checkout does it: the user's projects listed, the chosen one's import data fetched, and (as
        // RentaZoApp.doCheckoutServerProject does) imported into a new project document.
        [Fact]
        public void OnlineProject_ListedAndCheckedOut_AsLocalCopy()
        {
            // The stand-in server runs beside the program, in the test's own domain (its WCF listener thread outlives a
            // program's domain); the program starts in a domain of its own and reaches it by its addresses.
            var info = new ServerProjectInfo { Guid = Guid.NewGuid(), Name = "Manual", SourceLangCode = "eng", TargetLangCodes = new[] { "ger" } };
            using (var login = new StandInServer(new Dictionary<string, string> { { "anna", "s3cret" } }))
            using (var desktopApi = new ProjectManagerHost(new[] { new ServerProjectDetailedInfo { ServerProjectInfo = info } }))
                ProgramStart.InNewProgram(new Checkout { Url = login.ServerUrl, DesktopApiAddress = desktopApi.BaseAddress }.Run);
        }

        [Serializable]
        private class Checkout
        {
            public string Url;
            public Uri DesktopApiAddress;

            public void Run()
            {
                var url = Url;
                // Mono's HTTP client keeps a connection of a refused probe until the server drops it; more than Windows' two
                // connections a server, so the program's calls are not queued behind it.
                System.Net.ServicePointManager.DefaultConnectionLimit = 10;
                // The program's start (behind its activation check): its own channels and server keys reach the stand-in server
                // (its WCF client finds the plain HTTP kind the server offers); the desktop API is the stand-in's.
                using (var owner = ProgramStart.Program(services => services.AddSingleton<IDesktopApiConnector>(new DesktopApi(DesktopApiAddress))))
                {
                    // The calls below block this thread, whose forms made it the UI thread: Mono's HTTP client continues some of its
                    // awaits on the caller's synchronization context, which the blocked thread never runs (a call timed out).
                    System.Threading.SynchronizationContext.SetSynchronizationContext(null);
                    // The user's saved sessions stay untouched: a session store of the test's own.
                    ClientSessionManager.Init(true, null, new LoginClientFactory(), new ClientSessionStore(Path.GetTempFileName()));
                    // The login dialog's settings (LoginControl): the address typed and its server key, which the session is kept under.
                    var serverKey = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IServerKeyProvider>().GetServerKey(url);
                    ClientSessionManager.Instance.TryLoginAndSaveUserSession(new LoginDialogSettings(url, serverKey, LoginMode.UserName, "anna", "s3cret"), out _);

                    // The projects the connect-project worker lists for the user (ConnectServerProjectWorker.OnServerSelected).
                    var listed = Assert.Single(RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(url, RemotingGuiBehavior.UseWaitingDialogs)
                        .ListServerProjectsOfCallingUserForCheckout().Projects);
                    Assert.Equal("Manual", listed.Name);
                    // Its checkout command (OnlineProjectViewModel, a WPF view model that does not load here): the local name, then the import data.
                    var projects = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    var checkoutParams = new ServerProjectCheckoutParams { ProjectGuid = listed.Guid, ProjectName = "Manual - anna", ProjectPath = projects,
                        UserName = ClientSessionManager.Instance.GetUserName(url), Creator = new RentaZo.Project.LogicAndData.LocalCopyCreator(ClientSessionManager.Instance.GetServerInfo(url)) };
                    var importParams = LocalCopyHelper.DownloadProjectImportParams(url, listed.Guid);

                    var doc = new ProjectDocument();
                    Assert.True(doc.ImportServerProject(importParams, checkoutParams, owner));
                    Assert.True(doc.IsLocalCopyProject);
                    Assert.Equal(new[] { "ger" }, doc.TargetLangCodes);
                    Assert.True(Directory.Exists(Path.Combine(projects, "Manual - anna")));

                    // The project closed, and removed as the program removes a deleted project: the user's project registry (which the
                    // backup wizard lists) keeps no entry of this test.
                    doc.OnCloseDocument();
                    ProjectRegisty.Remove(doc.RefreshProjectAdminInfoBlock());
                }
            }
        }
    }
}
