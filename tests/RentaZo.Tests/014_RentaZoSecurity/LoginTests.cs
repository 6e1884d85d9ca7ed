using System.Collections.Generic;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using Microsoft.Extensions.DependencyInjection;
using ProjectServer;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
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

        [Fact]
        public void LoginClient_AcceptsKnownUser_RefusesWrongPassword()
        {
            MSDependencyContainer.Instance.BuildContainer(new ServiceCollection().AddSingleton<IServerKeyProvider, ServerKeys>());
            // The client reports the program's version (the entry assembly's, through the activator) to the server.
            ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(ProductGroups.prgRentaZo));

            using (var server = new StandInServer(new Dictionary<string, string> { { "anna", "s3cret" } }))
            {
                // The server address the user enters; the client builds the service endpoint from it.
                var address = ClientAddressHelper.GetEndpointAddressOnClient(server.ServerUrl,
                    new ConnectionBindingInfo(BindingProtocol.BasicHttp, false), -1, "AuthenticationProvider");
                var client = new LoginClient(new ChannelFactory<IAuthenticationProvider>(new BasicHttpBinding(), address).CreateChannel());

                var accepted = client.Login(new WinFormsClientLoginParam("anna", "s3cret", false, LoginMode.UserName));
                Assert.Equal(AuthenticationResult.Success, accepted.AuthResult);
                Assert.True(accepted.SessionKey.IsValid());

                var refused = client.Login(new WinFormsClientLoginParam("anna", "wrong", false, LoginMode.UserName));
                Assert.Equal(AuthenticationResult.InvalidPassword, refused.AuthResult);
                Assert.False(refused.SessionKey.IsValid());
            }
        }
    }
}
