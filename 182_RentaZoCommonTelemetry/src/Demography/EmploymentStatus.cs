namespace RentaZo.Common.Telemetry.Demography
{
    /// <summary>
    /// Self-reported employment status; Unknown is the "don't want to answer" choice.
    /// </summary>
    public enum EmploymentStatus
    {
        Undefined,
        Unknown,
        Freelancer,
        Employee,
    }
}
