namespace RentaZo.Common.Telemetry.Demography
{
    /// <summary>
    /// Self-reported organization size; Unknown is the "don't want to answer" choice.
    /// </summary>
    public enum OrganizationSize
    {
        Undefined,
        Unknown,
        Micro,
        Small,
        Medium,
        Large,
        XL,
    }
}
