namespace RentaZo.Common.Telemetry.Demography
{
    /// <summary>
    /// Self-reported organization type; Unknown is the "don't want to answer" choice.
    /// </summary>
    public enum OrganizationType
    {
        Undefined,
        Unknown,
        LSP,
        Enterprise,
        Organization,
        Educational,
    }
}
