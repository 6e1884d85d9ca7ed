/*
 * Holds telemetry settings set once by the constructor: collection state, machine name, tracking
 * id and a history flag.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
  [DataContract]
  public class TelemetryConfig
  {
    [DataMember]
    public TelemetryCollectionEnabledState EnabledState { get; private set; }

    [DataMember]
    public string MachineName { get; private set; }

    [DataMember]
    public string TrackingId { get; private set; }

    /// <summary>
    /// Nullable, so the history setting has three states, true, false or null, and readers must
    /// handle null apart from false.
    /// </summary>
    [DataMember]
    public bool? IsHistoryEnabled { get; private set; }

    public TelemetryConfig(
      TelemetryCollectionEnabledState enabledState, string machineName, string trackingId, bool? isHistoryEnabled)
    {
      this.EnabledState = enabledState;
      this.MachineName = machineName;
      this.TrackingId = trackingId;
      this.IsHistoryEnabled = isHistoryEnabled;
    }
  }
}
