/*
 * Request that names the license identifiers to give back; the list is kept by reference, not
 * copied.
 */
namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract]
	public class ReturnLicenseRequest {
		[DataMember]
		public List<LicenseIdentifier> Licenses { get; private set; }

		public ReturnLicenseRequest(List<LicenseIdentifier> licenses) {
			Licenses = licenses;
		}
	}
}
