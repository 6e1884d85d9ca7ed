/*
 * Pairs a client product name with its RentaZoVersion; both are set once and marked for runtime
 * serialization.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Networking.Common.MiroNex.Authentication
{
	[Serializable]
	public class ClientProduct
	{
		public string Name { get; private set; }
		public RentaZoVersion Version { get; private set; }

		public ClientProduct(string name, RentaZoVersion version)
		{
			Name = name;
			Version = version;
		}
	}
}
