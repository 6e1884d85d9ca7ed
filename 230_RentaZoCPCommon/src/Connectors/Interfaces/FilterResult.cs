namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// What the inclusion filter decided for one path.
    /// </summary>
    public class FilterResult
    {
        public InclusionStatus InclusionStatus { get; set; }
        public string[] TargetLangCodes { get; set; }
    }
}
