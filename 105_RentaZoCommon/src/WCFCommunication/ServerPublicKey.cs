using System;
using System.Security.Cryptography;

namespace RentaZo.Common.WCFCommunication
{
	// This class is about getting the server's public key - it will NOT work with 8.0 or later servers
	// Please visit ClientSharedObjects for an explanation of alternatives
	[Serializable]
	public class ServerPublicKey
	{
		/// <summary>
		/// Holds only the public parameters received from the server.
		/// </summary>
		public readonly RSAParameters Key;

		public ServerPublicKey(RSAParameters publicKey)
		{
			this.Key = publicKey;
		}
	}
}
