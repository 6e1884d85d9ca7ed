using RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	/// <summary>
	/// The user's answers to the demographic questions; Undefined where not answered.
	/// </summary>
	[DataContract]
	public class DemographicData
	{
		[DataMember]
		public EmploymentStatus EmploymentStatus { get; private set; }

		[DataMember]
		public OrganizationType OrganizationType { get; private set; }

		[DataMember]
		public OrganizationSize OrganizationSize { get; private set; }

		[DataMember]
		public DemographicLocation Location { get; private set; }

		[DataMember]
		public DemographicIndustry Industry { get; private set; }

		public DemographicData(EmploymentStatus employmentStatus, OrganizationType organizationType,
			OrganizationSize organizationSize, DemographicLocation location, DemographicIndustry industry)
		{
			EmploymentStatus = employmentStatus;
			OrganizationType = organizationType;
			OrganizationSize = organizationSize;
			Location = location;
			Industry = industry;
		}
	}
}
