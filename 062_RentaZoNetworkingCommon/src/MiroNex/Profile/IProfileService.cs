/*
 * Declares the current user's profile operations as a WCF service contract under an explicit
 * namespace, which clients must match. No operation takes a user id. Reads return profile,
 * language, settings or privilege objects, and updates take the new values.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.Profile.Details;
using RentaZo.Networking.Common.MiroNex.Profile.Languages;
using RentaZo.Networking.Common.MiroNex.Profile.Settings;

namespace RentaZo.Networking.Common.MiroNex.Profile
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IProfileService
	{
		[OperationContract]
		Task<ProfileDetails> GetCurrentUserDetails();

		[OperationContract]
		Task<ProfileLanguages> GetCurrentUserLanguages();

		[OperationContract]
		Task<ProfileSettings> GetCurrentUserSettings();

		/// <summary>
		/// Returns settings and languages in one object, next to the separate
		/// GetCurrentUserSettings and GetCurrentUserLanguages calls.
		/// </summary>
		[OperationContract]
		Task<ProfileSettingsAndLanguages> GetCurrentUserSettingsAndLanguages();

		[OperationContract]
		Task<UserPrivileges> GetCurrentUserPrivileges();

		[OperationContract]
		Task UpdateCurrentUserDetails(ProfileDetails profileDetails);

		[OperationContract]
		Task UpdateCurrentUserPassword(PasswordDetails passwordDetails);

		[OperationContract]
		Task UpdateCurrentUserLangauges(ProfileLanguages profileLanguages);

		[OperationContract]
		Task UpdateCurrentUserSettings(ProfileSettings profileSettings);

		//setting languages individually
		[OperationContract]
		Task UpdateCurrentUserLanguagePairs(UserLanguagePairs languagePairs);
		[OperationContract]
		Task UpdateCurrentUserFavoriteLanguages(UserFavoriteLanguages favorites);
		[OperationContract]
		Task UpdateCurrentUserDisplayLanguageAndLocale(UserDisplayLanguageAndLocale displayAndLocale);

		//setting telemetry
		[OperationContract]
		Task<TelemetrySettings> UpdateCurrentUserTelemetrySettings(UpdateTelemetrySettingsParams updateTelemetrySettingsParams);
		[OperationContract]
		Task UpdateCurrentUserDemographicData(DemographicData demographicData);
		/// <summary>
		/// Unlike the other reads, this one takes an argument, a string id, and is named Load
		/// rather than Get.
		/// </summary>
		[OperationContract]
		Task<TelemetrySettings> LoadCurrentUserTelemetrySettings(string secondaryTrackingId);
		[OperationContract]
		Task UpdateTelemetryModalState(bool alreadyShown);
	}

}
