using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using Microsoft.Extensions.DependencyInjection;
using ProjectServer;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Remoting;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using Xunit;

namespace RentaZo.Tests
{
    public class LoginTests
    {
        private class ServerKeys : IServerKeyProvider
        {
            public string GetServerKey(string serverUrl) => serverUrl;
            public bool ServerSupportsDuplex(string serverUrl) => false;
        }

        // The program's own server key: host and port without the protocol, a local address as "localhost".
        private class HostKeys : IServerKeyProvider
        {
            public string GetServerKey(string serverUrl) => ClientAddressHelper.GetServerKey(serverUrl);
            public bool ServerSupportsDuplex(string serverUrl) => false;
        }

        // The server objects over plain HTTP (the stand-in's binding), at the address the client builds from the server address.
        private class Channels : IRemotingObjectFactory
        {
            public bool IsWebServer => false;
            public T GetRemoteObject<T>(string serverAddress, string name, RemotingGuiBehavior guiBehavior) => new ChannelFactory<T>(new BasicHttpBinding(),
                ClientAddressHelper.GetEndpointAddressOnClient(serverAddress, new ConnectionBindingInfo(BindingProtocol.BasicHttp, false), -1, name)).CreateChannel();
            public T GetRemoteObjectWeb<T>(string serverAddress, string name) => GetRemoteObject<T>(serverAddress, name, RemotingGuiBehavior.Normal);
            public IAuthorizationManager GetAuthorizationManager(string serverAddress, RemotingGuiBehavior guiBehavior) => throw new NotSupportedException();
            public IAuthenticationProvider GetAuthenticationProvider(string serverAddress, RemotingGuiBehavior guiBehavior) =>
                GetRemoteObject<IAuthenticationProvider>(serverAddress, RemotingObjectFactory.AuthenticationProviderServerObjectName, guiBehavior);
        }

        [Fact]
        public void ClientSessionManager_LogsInKnownUser_RefusesWrongPassword()
        {
            MSDependencyContainer.Instance.BuildContainer(new ServiceCollection().AddSingleton<IServerKeyProvider, ServerKeys>()
                .AddSingleton<IRemotingObjectFactory, Channels>());
            // The client reports the program's version (the entry assembly's, through the activator) to the server.
            ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(ProductGroups.prgRentaZo));

            using (var server = new StandInServer(new Dictionary<string, string> { { "anna", "s3cret" } }))
            {
                // The client's session manager with its own login client factory and a session store of its own.
                var sessions = new ClientSessionManagerLogic(true, null, new LoginClientFactory(), new ClientSessionStore(Path.GetTempFileName()));
                var url = server.ServerUrl;

                var refusedKey = sessions.TryLoginAndSaveUserSession(new LoginDialogSettings(url, url, LoginMode.UserName, "anna", "wrong"), out var refused);
                Assert.Equal(AuthenticationResult.InvalidPassword, refused.AuthResult);
                Assert.False(refusedKey.IsValid());
                Assert.False(sessions.HasValidActiveSession(url));

                var key = sessions.TryLoginAndSaveUserSession(new LoginDialogSettings(url, url, LoginMode.UserName, "anna", "s3cret"), out var accepted);
                Assert.Equal(AuthenticationResult.Success, accepted.AuthResult);
                Assert.True(key.IsValid());
                Assert.True(sessions.HasValidActiveSession(url));
                Assert.Equal("anna", sessions.GetUserName(url));
            }
        }

        // A saved login is deleted by its server's URL when its key ("localhost:port" for "127.0.0.1:port") differs from it:
        // read back from the store (kept under the key), and as saved from a list (kept under the URL); a reload finds it gone.
        [Fact]
        public void ClientSessionManager_DeletesSavedLogin_WhoseKeyDiffersFromItsUrl()
        {
            MSDependencyContainer.Instance.BuildContainer(new ServiceCollection().AddSingleton<IServerKeyProvider, HostKeys>()
                .AddSingleton<IRemotingObjectFactory, Channels>());
            ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(ProductGroups.prgRentaZo));

            using (var server = new StandInServer(new Dictionary<string, string> { { "anna", "s3cret" } }))
            {
                string store = Path.GetTempFileName(), url = server.ServerUrl;
                var sessions = new ClientSessionManagerLogic(true, null, new LoginClientFactory(), new ClientSessionStore(store));
                Assert.True(sessions.TryLoginAndSaveUserSession(new LoginDialogSettings(url, url, LoginMode.UserName, "anna", "s3cret"), out _).IsValid());

                var reloaded = new ClientSessionManagerLogic(true, null, new LoginClientFactory(), new ClientSessionStore(store));
                Assert.NotNull(reloaded.GetServerInfo(url));
                reloaded.DeleteServerInfo(url);
                Assert.Null(reloaded.GetServerInfo(url));
                Assert.Null(new ClientSessionManagerLogic(true, null, new LoginClientFactory(), new ClientSessionStore(store)).GetServerInfo(url));

                sessions.SaveAndSetServerInfos(sessions.LoadAndGetServerInfos());
                sessions.DeleteServerInfo(url);
                Assert.Null(sessions.GetServerInfo(url));
                Assert.Null(new ClientSessionManagerLogic(true, null, new LoginClientFactory(), new ClientSessionStore(store)).GetServerInfo(url));
            }
        }
    }
}
