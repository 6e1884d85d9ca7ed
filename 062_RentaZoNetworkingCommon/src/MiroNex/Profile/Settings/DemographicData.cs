/*
 * Holds only enums for demographic answers, none with data contract attributes. Each has an
 * explicit Undefined = 0, so the default of any of these types is Undefined rather than a real
 * answer.
 */
namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	public enum DemographyEnabledState
	{
		Undefined = 0,
		Answered = 1,
		NotAnswered = 2
	}

	public enum EmploymentStatus
	{
		Undefined = 0,
		Freelancer = 1,
		Employee = 2
	}

	public enum OrganizationType
	{
		Undefined = 0,
		LSP = 1,
		Other = 2
	}

	public enum DemographicLocation
	{
		Undefined = 0,
		NorthAmerica = 1,
		SouthAmerica = 2,
		Europe = 3,
		Asia = 4,
		AustraliaOceania = 5,
		Africa = 6
	}

	public enum DemographicIndustry
	{
		Undefined = 0,
		Finance = 1,
		Gaming = 2,
		IT = 3,
		Legal = 4,
		LifeSciences = 5,
		Manufacturing = 6,
		Other = 7
	}

	public enum OrganizationSize
	{
		Undefined = 0,
		Micro = 1,
		Small = 2,
		Medium = 3,
		Large = 4,
		XL = 5
	}
}
