using RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	/// <summary>
	/// The user's telemetry choice as stored on the server (what UpdateTelemetrySettingsParams sets).
	/// </summary>
	[DataContract]
	public class TelemetrySettings
	{
		[DataMember]
		public TelemetryCollectionEnabledState EnabledState { get; private set; }

		[DataMember]
		public bool OptInModalAlreadyShown { get; private set; }

		public TelemetrySettings(TelemetryCollectionEnabledState enabledState, bool optInModalAlreadyShown)
		{
			EnabledState = enabledState;
			OptInModalAlreadyShown = optInModalAlreadyShown;
		}
	}
}
