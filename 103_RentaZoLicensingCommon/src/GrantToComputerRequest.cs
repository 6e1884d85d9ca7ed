/*
 * Serializable, immutable request to grant a license type to a named computer until an expiration;
 * the constructor rejects a null or empty name and the Web type.
 */
using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class GrantToComputerRequest
	{
		public readonly string ComputerName;
		public readonly LicenseTypes LicenseType;	// can be PM or TPro only
		public readonly DateTime Expiration;		// in UTC

		public GrantToComputerRequest(string computerName, LicenseTypes licenseType, DateTime expiration)
		{
			if (string.IsNullOrEmpty(computerName))
				throw new ArgumentNullException("computerName");

			// Only Web is refused; every other LicenseTypes value, CustomerPortalContact included,
			// is accepted.
			if (licenseType == LicenseTypes.Web)
				throw new ArgumentOutOfRangeException("Web license cannot be granted directly.");

			ComputerName = computerName;
			LicenseType = licenseType;
			Expiration = expiration;
		}
	}
}
