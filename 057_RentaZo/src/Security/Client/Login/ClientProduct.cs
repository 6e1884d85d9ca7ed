/*
 * Serializable, immutable pairing of a client product name with its RentaZoVersion, carried by
 * ServerLoginInfoRequest.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class ClientProduct
	{
		public readonly string Name;
		public readonly RentaZoVersion Version;

		public ClientProduct(string name, RentaZoVersion version)
		{
			this.Name = name;
			this.Version = version;
		}
	}
}
