namespace RentaZo.Common.Telemetry.Configuration
{
    /// <summary>
    /// The user's answer to telemetry collection; stored in the settings by name (see TelemetryCollectionEnabledStateHelper).
    /// Unanswered and On are the names the settings dialog and the preferences provider use for NotDecidedYet and Enabled.
    /// </summary>
    public enum TelemetryCollectionEnabledState
    {
        Undefined,
        NotDecidedYet,
        Enabled,
        Disabled,
        Unanswered = NotDecidedYet,
        On = Enabled,
    }
}
