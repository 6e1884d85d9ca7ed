using System;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	/// <summary>
	/// Information about the activation status
	/// </summary>
	[Serializable]
	public class CALServerActivationDetails
	{
		/// <summary>
		/// Callers must null-check SerialNumber before use; LicensePools is expected to be an empty
		/// array rather than null on failure.
		/// </summary>
		public readonly SerialNumber SerialNumber; // may be null
		public readonly bool HasValidCredential;
		/// <summary>
		/// Empty array when has activation failed
		/// </summary>
		public readonly CALLicensePoolInfo[] LicensePools;

		public CALServerActivationDetails(SerialNumber serialNumber, bool hasValidCredential, CALLicensePoolInfo[] licensePools)
		{
			SerialNumber = serialNumber;
			HasValidCredential = hasValidCredential;
			LicensePools = licensePools;
		}
	}
}
