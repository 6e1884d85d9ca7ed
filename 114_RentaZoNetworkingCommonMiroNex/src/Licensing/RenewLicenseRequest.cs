/*
 * Request that lists the license identifiers to renew; the list passed in is kept by reference,
 * not copied.
 */
namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System.Runtime.Serialization;
	using System.Collections.Generic;

	[DataContract]
	public class RenewLicenseRequest {
		[DataMember]
		public List<LicenseIdentifier> LicenseIdentifiers { get; private set; }

		public RenewLicenseRequest(List<LicenseIdentifier> licenseIdentifiers) {
			LicenseIdentifiers = licenseIdentifiers;
		}
	}
}
