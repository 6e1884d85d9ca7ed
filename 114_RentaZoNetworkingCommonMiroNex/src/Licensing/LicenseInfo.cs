/*
 * Result for one license identifier: an optional license Guid and a text reason for lacking one.
 */
namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System;
	using System.Runtime.Serialization;

	[DataContract]
	public class LicenseInfo {
		[DataMember]
		public LicenseIdentifier LicenseId { get; private set; }
		[DataMember]
		public Guid? LicenseGuid { get; private set; }
		[DataMember]
		public String NoLicenseReason { get; private set; }

		/// <summary>
		/// Validity depends only on LicenseGuid being present; NoLicenseReason is not consulted.
		/// </summary>
		public Boolean IsValid { get { return LicenseGuid != null; } }

		public LicenseInfo(LicenseIdentifier licenseId, Guid? licenseGuid, String noLicenseReason) {
			LicenseId = licenseId;
			LicenseGuid = licenseGuid;
			NoLicenseReason = noLicenseReason;
		}
	}
}
