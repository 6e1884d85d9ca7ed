/*
 * Pairs a server public key with a random 16-byte id so passwords and objects can be bound to this
 * ticket and encrypted for the server. Each encrypt call wraps the payload with RndId and builds
 * and disposes its own ParameterEncryptor.
 */
using System;
using System.Security.Cryptography;
using Bridarix.Utils.Security;
using Bridarix.Utils.Serialization;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Security
{
	[Serializable]
	public class LoginTicket
	{
		public byte[] RndId { get; private set; }

		public RSAParameters ServerPublicKey { get; private set; }

		public DateTime Created { get; private set; }

		public static LoginTicket CreateNew(RSAParameters serverPublicKey)
		{
			// Sixteen bytes from a cryptographic generator form the id that is bundled into every
			// encrypted payload from this ticket.
			var ba = new byte[16];
			rngProvider.GetBytes(ba);
			// Created records local time, not UTC.
			return new LoginTicket(ba, serverPublicKey, DateTime.Now);
		}

		private LoginTicket(byte[] rndId, RSAParameters serverPublicKey, DateTime created)
		{
			RndId = rndId;
			ServerPublicKey = serverPublicKey;
			Created = created;
		}

		public byte[] EncryptPasswordWithRndId(string password)
		{
			var pwdWithGuid = new PasswordWithRndId(password, RndId);
			return ParameterEncryptor.EncryptPasswordWithRndId(ServerPublicKey, pwdWithGuid);
		}

		public byte[] EncryptObjectWithRndId<T>(T data) where T : class, ICompactSerializable
		{
			var objectWithRndId = new ObjectWithRndId<T>(data, RndId);
			return ParameterEncryptor.EncryptObjectWithRndId(ServerPublicKey, objectWithRndId);
		}

		/// <summary>
		/// One generator is shared by all tickets created in the process.
		/// </summary>
		private static RNGCryptoServiceProvider rngProvider = new RNGCryptoServiceProvider();
	}
}
