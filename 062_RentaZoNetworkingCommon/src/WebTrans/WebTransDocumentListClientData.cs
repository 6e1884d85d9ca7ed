/*
 * Serializable carriers pairing user headers with raw project header bytes, plus an empty
 * parameter type.
 */
using System;
using RentaZo.Common.Security;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class WebTransDocumentListClientData
	{
		public UserHeaderInfo[] UserHeaders;
		public byte[] ProjectHeadersRaw;
	}

	[Serializable]
	public class WebTransDocumentListParam
	{
	}
}
