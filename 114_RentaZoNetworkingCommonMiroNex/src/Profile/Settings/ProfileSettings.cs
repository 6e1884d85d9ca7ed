/*
 * Groups a user's discussion email flag, progress unit, telemetry settings and demographic data
 * into one serializable object that outside code cannot change after construction.
 */
using RentaZo.Networking.Common.MiroNex.Common.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	[DataContract]
	public class ProfileSettings
	{
		/// <summary>
		/// The serialized member name follows this exact property spelling, so renaming it changes
		/// the contract member name.
		/// </summary>
		[DataMember]
		public bool EnableDiscussionRelatedEmailNofitications { get; private set; }

		[DataMember]
		public TranslationProgressUnit TranslationProgressUnit { get; private set; }

		[DataMember]
		public TelemetrySettings TelemetrySettings { get; private set; }

		[DataMember]
		public DemographicData DemographicData { get; private set; }

		public ProfileSettings(
			bool enableDiscussionRelatedEmailNofitications,
			TranslationProgressUnit translationProgressUnit,
			TelemetrySettings telemetrySettings,
			DemographicData demographicData)
		{
			EnableDiscussionRelatedEmailNofitications = enableDiscussionRelatedEmailNofitications;
			TranslationProgressUnit = translationProgressUnit;
			TelemetrySettings = telemetrySettings;
			DemographicData = demographicData;
		}
	}
}
