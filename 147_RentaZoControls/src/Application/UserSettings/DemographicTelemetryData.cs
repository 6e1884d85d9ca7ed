using RentaZo.Common.Telemetry.Demography;

namespace RentaZo.Controls.Application.UserSettings
{
	/// <summary>
	/// The user's answers to the demographic questions, each in the serialised form of its enum
	/// (DemographicTelemetryHelper); stored in TelemetryCollectionSettings.
	/// </summary>
	public class DemographicTelemetryData
	{
		public string EmploymentStatus { get; set; }
		public string Industry { get; set; }
		public string OrganizationType { get; set; }
		public string OrganizationSize { get; set; }
		public string Location { get; set; }

		/// <summary>
		/// Nothing answered yet: every field Undefined.
		/// </summary>
		public static DemographicTelemetryData CreateDefault()
		{
			return new DemographicTelemetryData
			{
				EmploymentStatus = RentaZo.Common.Telemetry.Demography.EmploymentStatus.Undefined.Serialize(),
				Industry = RentaZo.Common.Telemetry.Demography.Industry.Undefined.Serialize(),
				OrganizationType = RentaZo.Common.Telemetry.Demography.OrganizationType.Undefined.Serialize(),
				OrganizationSize = RentaZo.Common.Telemetry.Demography.OrganizationSize.Undefined.Serialize(),
				Location = RentaZo.Common.Telemetry.Demography.Location.Undefined.Serialize()
			};
		}
	}
}
