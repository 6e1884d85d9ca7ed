namespace RentaZo.Common.Telemetry.Demography
{
    /// <summary>
    /// Where the user stands with the demographic questions; stored in the settings by name.
    /// </summary>
    public enum DemographicTelemetryState
    {
        Undefined,
        NotDecidedYet,
        NotAnswered,
        Filled,
        Skipped,
    }
}
