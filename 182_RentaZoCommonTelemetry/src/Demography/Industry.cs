namespace RentaZo.Common.Telemetry.Demography
{
    /// <summary>
    /// Self-reported industry; Unknown is the "don't want to answer" choice.
    /// </summary>
    public enum Industry
    {
        Undefined,
        Unknown,
        Finance,
        Gaming,
        IT,
        Legal,
        LifeSciences,
        Manufacturing,
        Other,
    }
}
