namespace RentaZo.Common.Telemetry.Demography
{
    /// <summary>
    /// Self-reported continent; Unknown is the "don't want to answer" choice.
    /// </summary>
    public enum Location
    {
        Undefined,
        Unknown,
        Africa,
        Asia,
        AustraliaOceania,
        Europe,
        NorthAmerica,
        SouthAmerica,
    }
}
