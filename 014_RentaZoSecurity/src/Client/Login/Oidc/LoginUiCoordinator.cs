
/*
 * Delegate signature for handlers that receive an OidcAuthenticationStatus when authentication
 * completes.
 */
namespace RentaZo.Security.Client.Login.Oidc
{
    public delegate void AuthenticationCompletedEventHandler(object sender, OidcAuthenticationStatus result);
}
