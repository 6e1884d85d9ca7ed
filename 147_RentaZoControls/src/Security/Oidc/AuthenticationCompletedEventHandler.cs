/*
 * Event handler that receives the OIDC authentication status when authentication completes.
 */
using RentaZo.Security.Client.Login.Oidc;

namespace RentaZo.Controls.Security.Oidc
{
    public delegate void AuthenticationCompletedEventHandler(object sender, OidcAuthenticationStatus result);
}
