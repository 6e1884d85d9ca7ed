/*
 * Turns a server URL into an authentication provider. The registered IServerKeyProvider maps the
 * URL to a server key, and that key, not the URL itself, is passed to the registered remoting
 * factory.
 */
using RentaZo.Common;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Security.AuthContract
{
    public class AuthenticationProviderFactory : IAuthenticationProviderFactory
    {
        public IAuthenticationProvider CreateAuthenticationProvider(string serverUrl)
        {
            var serviceProvider = MSDependencyContainer.Instance.ServiceProvider;
            var key = serviceProvider.GetService<Client.IServerKeyProvider>().GetServerKey(serverUrl);
            return serviceProvider.GetService<Client.IRemotingObjectFactory>().GetAuthenticationProvider(key);
        }
    }
}
