/*
 * Carries the requested telemetry collection state and whether the opt-in modal was already shown,
 * as input for a telemetry settings update.
 */
using RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	[DataContract]
	public class UpdateTelemetrySettingsParams
	{
		/// <summary>
		/// Set only by the constructor.
		/// </summary>
		[DataMember]
		public TelemetryCollectionEnabledState EnabledState { get; private set; }

		[DataMember]
		public bool OptInModalAlreadyShown { get; private set; }

		public UpdateTelemetrySettingsParams(
			TelemetryCollectionEnabledState enabledState,
			bool optInModalAlreadyShown)
		{
			EnabledState = enabledState;
			OptInModalAlreadyShown = optInModalAlreadyShown;
		}
	}
}
