/*
 * Serializable wrapper holding a server's RSA parameters in one read-only field set at
 * construction.
 */
using System;
using System.Security.Cryptography;

namespace RentaZo.Common.WCFCommunication
{
	[Serializable]
	public class ServerPublicKey
	{
		public readonly RSAParameters Key;

		public ServerPublicKey(RSAParameters publicKey)
		{
			this.Key = publicKey;
		}
	}
}
