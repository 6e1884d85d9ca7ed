/*
 * Contract for obtaining an authentication provider for a given server URL.
 */
namespace RentaZo.Security.AuthContract
{
    public interface IAuthenticationProviderFactory
    {
        IAuthenticationProvider CreateAuthenticationProvider(string serverUrl);
    }
}
