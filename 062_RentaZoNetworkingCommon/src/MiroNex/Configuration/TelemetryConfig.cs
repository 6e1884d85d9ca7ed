/*
 * Immutable telemetry settings: an enabled state, a machine name, a tracking id, and a history
 * flag that is nullable, so it can carry no value as well as true or false.
 */
using RentaZo.Common.Telemetry.Configuration;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
	[DataContract]
	public class TelemetryConfig
	{
		[DataMember]
		public readonly TelemetryCollectionEnabledState EnabledState;

		[DataMember]
		public readonly string MachineName;

		[DataMember]
		public readonly string TrackingId;

		[DataMember]
		public readonly bool? IsHistoryEnabled;

		public TelemetryConfig(TelemetryCollectionEnabledState enabledState, string machineName, string trackingId, bool? isHistoryEnabled)
		{
			EnabledState = enabledState;
			MachineName = machineName;
			TrackingId = trackingId;
			IsHistoryEnabled = isHistoryEnabled;
		}
	}
}
