/*
 * Serializable, immutable bundle of a possibly null Credential, an expiry flag and two server
 * URLs, each stored unchanged from the constructor arguments.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class CredentialInfo
	{
		public readonly Credential Credential;	// may be null
		public readonly bool CredentialExpired;
		public readonly string ServerUrl;
		public readonly string SecondaryServerUrl;

		public CredentialInfo(Credential credential, bool credentialExpired, string serverUrl, string secondaryServerUrl)
		{
			this.Credential = credential;
			this.CredentialExpired = credentialExpired;
			this.ServerUrl = serverUrl;
			this.SecondaryServerUrl = secondaryServerUrl;
		}
	}
}
