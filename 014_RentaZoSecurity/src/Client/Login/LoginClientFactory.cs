/*
 * Creates LoginClient instances, either for a server URL using the remoting factory registered in
 * the dependency container, or around an authentication provider the caller already has.
 */
namespace RentaZo.Security.Client.Login
{
    using RentaZo.Common;
    using RentaZo.Common.WCFCommunication;
    using Microsoft.Extensions.DependencyInjection;

    public class LoginClientFactory : ILoginClientFactory
    {
        /// <summary>Where the user's Language Terminal credentials are kept (the application sets it at start-up).</summary>
        public RentaZo.Common.LanguageTerminal.Client.ILanguageTerminalUserDataProvider LanguageTerminalUserDataProvider { get; set; }

        public ILoginClient CreateLoginClient(string url)
        {
            // GetService returns null when no factory is registered, and the LoginClient
            // constructor then fails on its first call to it.
            var remotingObjectFactory = MSDependencyContainer.Instance.ServiceProvider.GetService<IRemotingObjectFactory>();
            return new LoginClient(url, remotingObjectFactory);
        }

        public ILoginClient CreateLoginClient(IAuthenticationProvider authProvider)
        {
            return new LoginClient(authProvider);
        }
    }
}
