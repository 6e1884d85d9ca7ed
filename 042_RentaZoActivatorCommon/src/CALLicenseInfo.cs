using System;

namespace RentaZo.Activator.Common
{
	/// <summary>
	/// Immutable snapshot of a CAL license state. Both expiry times must be UTC.
	/// </summary>
	public class CALLicenseInfo
	{
		public readonly bool LicenseIsOK;
		public readonly Edition.EditionTypes Edition;
		public readonly String ServerURL;
		public readonly String ServerSecondaryURL;
		public readonly String ServerCommunicationURL;
		public readonly bool ServerCredentialValid;
		public readonly Guid LicenseGuid;
		public readonly DateTime ExpiresUTC;
		public readonly DateTime CredentialExpiresUTC;
		public readonly RentaZoVersion CredentialVersionCap;

		public CALLicenseInfo(bool licenseIsOK,
						Edition.EditionTypes edition,
						string serverURL,
						string serverSecondaryURL,
						string serverCommunicationURL,
						bool serverCredentialValid,
						Guid licenseGuid,
						DateTime expiresUTC,
						DateTime credExpiresUTC,
						RentaZoVersion credentialVersionCap)
		{
			// A Local or Unspecified Kind is rejected outright, so callers must convert the time
			// with ToUniversalTime or specify its Kind first.
			if (expiresUTC.Kind != DateTimeKind.Utc)
				throw new ArgumentException("DateTime Kind must be Utc", "expiresUTC");
			if (credExpiresUTC.Kind != DateTimeKind.Utc)
				throw new ArgumentException("DateTime Kind must be Utc", "credExpiresUTC");

			this.LicenseIsOK = licenseIsOK;
			this.Edition = edition;
			this.ServerURL = serverURL;
			this.ServerSecondaryURL = serverSecondaryURL;
			this.ServerCommunicationURL = serverCommunicationURL;
			this.ServerCredentialValid = serverCredentialValid;
			this.LicenseGuid = licenseGuid;
			this.ExpiresUTC = expiresUTC;
			this.CredentialExpiresUTC = credExpiresUTC;
			this.CredentialVersionCap = credentialVersionCap;
		}
	}
}
