/*
 * Response that holds a list of LicenseInfo results; the given list is stored by reference, so
 * later changes to it show through.
 */
namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using static RentaZo.Activator.Common.Edition;

	[DataContract]
	public class RenewLicenseResponse {
		[DataMember]
		public List<LicenseInfo> Licenses { get; private set; }

		public RenewLicenseResponse(List<LicenseInfo> licenses) {
			Licenses = licenses;
		}
	}
}
