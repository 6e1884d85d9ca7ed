using System;
using System.Runtime.Serialization;

namespace RentaZo.Licensing.Common
{
	/// <summary>
	/// One immutable record in the CAL usage log; all fields are set once by the constructor.
	/// </summary>
	[Serializable]
	public class CALLogEntry
	{
		public readonly DateTime Time;
		public readonly string ComputerName;		// The name of the machine the event happened on. Mandatory, all events are tied to a computer name
		public readonly string Fingerprint;			// only for the full product in Windows, sometimes there's no fingerprint
		public readonly string Username;			// the name of the user who acquires the license
		public readonly string Project;				// the path of the current project, if any
		public readonly CALLogEvents Event;
		public readonly LicenseTypes? GrantedLicenseType;	// used when Event == LicenseGranted
		public readonly int? FreePMLicenses;				// used both in Event == LicenseGranted and LicenseReturned
		public readonly int? FreeTProLicenses;				// used both in Event == LicenseGranted and LicenseReturned
		/// <summary>
		/// OptionalField lets entries serialized before this field existed still deserialize,
		/// leaving it null.
		/// </summary>
		[OptionalField]
		public readonly int? FreeWebLicenses;				// used both in Event == LicenseGranted and LicenseReturned. Optional field for backwards compability, it wasn't present before (hence the nullable type).
		[OptionalField]
		public readonly int? FreeCustomerPortalLicenses;	// used both in Event == LicenseGranted and LicenseReturned. Optional field for backwards compability, it wasn't present before (hence the nullable type).

		/// <summary>
		/// The free-count arguments may be null for events that carry no pool counts.
		/// </summary>
		public CALLogEntry(DateTime dateTime, string computerName, string fingerprint, string username, string project, CALLogEvents calEvent, LicenseTypes? grantedLicenseType, int? freePMLicenses, int? freeTProLicenses, int? freeWebLicenses, int? freeCustomerPortalLicenses)
		{
			Time = dateTime;
			ComputerName = computerName;
			Fingerprint = fingerprint;
			Username = username;
			Project = project;
			Event = calEvent;
			GrantedLicenseType = grantedLicenseType;
			FreePMLicenses = freePMLicenses;
			FreeTProLicenses = freeTProLicenses;
			FreeWebLicenses = freeWebLicenses;
			FreeCustomerPortalLicenses = freeCustomerPortalLicenses;
		}
	}
}
