/*
 * Picks the result to report when the connection limit is hit. Two named products get
 * ConnectionLimitReached once IsVersionMinimum(6, 8, 54) holds, and every other case gets
 * LogonDisabled.
 */
using RentaZo.Security.Client.Login;

namespace RentaZo.Security
{
	public static class AuthenticationResultHelper
	{
		public static AuthenticationResult GetConnectionLimitReached(ClientProduct clientProduct)
		{
			if (clientProduct.Name == "rentaZo" || clientProduct.Name == "miroNex")
			{
				if (clientProduct.Version.IsVersionMinimum(6, 8, 54))
				{
					return AuthenticationResult.ConnectionLimitReached;
				}
			}

			return AuthenticationResult.LogonDisabled;
		}
	}
}
