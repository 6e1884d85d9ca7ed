/*
 * Serializable login info holding the client product, UI language code and two encrypted tickets,
 * all readonly and set once by the constructor.
 */
using System;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class LTClientLoginInfo
	{
		public readonly ClientProduct ClientProduct;
		public readonly string UILangCode;

		/// <summary>
		/// Ticket Granting Ticket.
		/// </summary>
		public readonly byte[] EncryptedTgt;

		/// <summary>
		/// Service Ticket.
		/// </summary>
		public readonly byte[] EncryptedST;

		/// <summary>
		/// Both byte arrays are kept by reference, not copied.
		/// </summary>
		public LTClientLoginInfo(ClientProduct clientProduct, string uiLangCode, byte[] encryptedTgt, byte[] encryptedSt)
		{
			this.ClientProduct = clientProduct;
			UILangCode = uiLangCode;
			EncryptedTgt = encryptedTgt;
			EncryptedST = encryptedSt;
		}
	}
}
