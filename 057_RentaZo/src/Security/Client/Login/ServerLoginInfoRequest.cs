/*
 * Serializable request carrying only the calling ClientProduct, fixed at construction.
 */
using System;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class ServerLoginInfoRequest
	{
		public readonly ClientProduct ClientProduct;

		public ServerLoginInfoRequest(ClientProduct clientProduct)
		{
			this.ClientProduct = clientProduct;
		}
	}
}
