/*
 * Creates login clients either from a server address or from an existing authentication provider.
 */
using RentaZo.Common;

namespace RentaZo.Security.Client.Login
{
    public interface ILoginClientFactory
    {
        ILoginClient CreateLoginClient(string url);
        ILoginClient CreateLoginClient(IAuthenticationProvider authProvider);
    }
}
