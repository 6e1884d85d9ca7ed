/*
 * Request for a license of one edition type, optionally tied to a project by Guid; a null
 * ProjectGuid means no project is sent.
 */
namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System;
	using System.Runtime.Serialization;

	using static RentaZo.Activator.Common.Edition;


	[DataContract]
	public class TakeLicenseRequest {
		[DataMember]
		public EditionTypes LicenseType { get; private set; }

		[DataMember]
		public Guid? ProjectGuid { get; private set; }

		public TakeLicenseRequest(EditionTypes licenseType, Guid? projectGuid) {
			LicenseType = licenseType;
			ProjectGuid = projectGuid;
		}
	}
}
