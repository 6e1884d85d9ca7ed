/*
 * Serializable pair of a request payload with its CRC and a version string.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class CredentialRequestData
	{
		public StringAndCrc Request;
		public string Version;
	}
}
