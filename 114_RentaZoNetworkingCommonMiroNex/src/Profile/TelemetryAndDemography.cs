/*
 * Declares the profile service contract and the profile and settings enums used by it and by
 * neighbouring contracts. IProfileService is split into two partial declarations. The compiler
 * merges them, so the ServiceContract attribute on the first covers every operation in both, and
 * WCF exposes a single contract. Every operation returns a Task. None takes a parameter naming the
 * user, so which profile is read or changed is not decided by the arguments.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using UserPrivileges = RentaZo.Networking.Common.MiroNex.Admin.Users.UserPrivileges;
using RentaZo.Networking.Common.MiroNex.Profile.Details;
using RentaZo.Networking.Common.MiroNex.Profile.Settings;
using RentaZo.Networking.Common.MiroNex.Profile.Languages;
using RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums;
using RentaZo.Networking.Common.MiroNex.Resources.Termbases;
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;
using RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories;
using RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.Enums;

namespace RentaZo.Networking.Common.MiroNex.Profile
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public partial interface IProfileService
	{
		[OperationContract]
		Task<TelemetrySettings> LoadCurrentUserTelemetrySettings(string secondaryTrackingId);

		[OperationContract]
		Task UpdateCurrentUserDemographicData(DemographicData demographicData);

		/// <summary>
		/// Unlike the other update operations, this one returns the resulting TelemetrySettings, so
		/// a caller can use the reply instead of calling LoadCurrentUserTelemetrySettings again.
		/// </summary>
		[OperationContract]
		Task<TelemetrySettings> UpdateCurrentUserTelemetrySettings(UpdateTelemetrySettingsParams updateTelemetrySettingsParams);

		[OperationContract]
		Task UpdateTelemetryModalState(bool alreadyShown);
	}

    public partial interface IProfileService
    {
        [OperationContract]
        Task<ProfileDetails> GetCurrentUserDetails();

        [OperationContract]
        Task<ProfileLanguages> GetCurrentUserLanguages();

        [OperationContract]
        Task<ProfileSettings> GetCurrentUserSettings();

        [OperationContract]
        Task UpdateCurrentUserDetails(ProfileDetails profileDetails);

        [OperationContract]
        Task UpdateCurrentUserPassword(PasswordDetails passwordDetails);

        /// <summary>
        /// The operation name on the wire comes from the method name, spelling included, so
        /// renaming this method changes the contract that existing clients call.
        /// </summary>
        [OperationContract]
        Task UpdateCurrentUserLangauges(ProfileLanguages profileLanguages);

        [OperationContract]
        Task UpdateCurrentUserSettings(ProfileSettings profileSettings);

        [OperationContract]
        Task UpdateCurrentUserLanguagePairs(UserLanguagePairs languagePairs);

        [OperationContract]
        Task UpdateCurrentUserFavoriteLanguages(UserFavoriteLanguages favorites);

        [OperationContract]
        Task UpdateCurrentUserDisplayLanguageAndLocale(UserDisplayLanguageAndLocale displayAndLocale);

        [OperationContract]
        Task<ProfileSettingsAndLanguages> GetCurrentUserSettingsAndLanguages();

        [OperationContract]
        Task<UserPrivileges> GetCurrentUserPrivileges();
    }
}

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums
{
	/// <summary>
	/// Undefined comes first and so equals zero, the default of the enum; a field never set reads
	/// as Undefined. As this enum has no DataContract attribute, the serializer writes every member
	/// by its name.
	/// </summary>
	public enum DemographicIndustry
	{
		Undefined,
		Finance,
		Gaming,
		IT,
		Legal,
		LifeSciences,
		Manufacturing,
		Other
	}

	public enum DemographicLocation
	{
		Undefined,
		NorthAmerica,
		SouthAmerica,
		Europe,
		Asia,
		AustraliaOceania,
		Africa,
	}

	public enum DemographyEnabledState
	{
		Undefined,
		Answered,
		NotAnswered
	}

	public enum EmploymentStatus
	{
		Undefined,
		Freelancer,
		Employee,
	}

	public enum OrganizationSize
	{
		Undefined,
		Micro,
		Small,
		Medium,
		Large,
		XL,
	}

	public enum OrganizationType
	{
		Undefined,
		LSP,
		Other
	}

	public enum TBSearchHistoryOrderByField
	{
		Term,
		IsSuccessful,
		Language,
		Count,
		LastSearch
	}

	/// <summary>
	/// With DataContract on the enum, only members carrying EnumMember can be serialized, so a
	/// member added here needs that attribute as well.
	/// </summary>
	[DataContract]
	public enum TelemetryCollectionEnabledState
	{
		[EnumMember]
		Undefined,
		[EnumMember]
		Enabled,
		[EnumMember]
		Disabled
	}

	public enum TermBaseSortDirection
	{
		ASC,
		DESC
	}

	public enum TermBaseSortExpression
	{
		Name,
		LastModified,
		Entries,
		Languages
	}

	public enum TranslationProgress
	{
		Segments,
		Words,
		Characters
	}
}
