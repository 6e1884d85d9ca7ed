/*
 * Holds RndId bytes, the server's RSAParameters and a creation time, all fixed at construction;
 * the byte array is kept by reference.
 */
using System;
using System.Security.Cryptography;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Credential
{
	[Serializable]
	public class LoginTicket
	{
		public byte[] RndId { get; private set; }
		public RSAParameters ServerPublicKey { get; private set; }
		public DateTime Created { get; private set; }

		public LoginTicket(byte[] rndId, RSAParameters serverPublicKey, DateTime created)
		{
			RndId = rndId;
			ServerPublicKey = serverPublicKey;
			Created = created;
		}
	}
}
