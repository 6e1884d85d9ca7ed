/*
 * Chooses which failure result a client gets when the connection limit is hit, based on the
 * client's product name and version.
 */
using RentaZo.Security.Client.Login;

namespace RentaZo.Security
{
    public static class AuthenticationResultHelper
    {
        public static AuthenticationResult GetConnectionLimitReached(ClientProduct clientProduct)
        {
            // Only the two named products for which IsVersionMinimum(6, 8, 54) holds get
            // ConnectionLimitReached; any other name or older version gets LogonDisabled.
            return
                ((clientProduct.Name == "rentaZo" || clientProduct.Name == "miroNex") && clientProduct.Version.IsVersionMinimum(6, 8, 54))
                ? AuthenticationResult.ConnectionLimitReached
                : AuthenticationResult.LogonDisabled;
        }
    }
}
