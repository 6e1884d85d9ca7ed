namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// Whether a content object is to be translated.
    /// </summary>
    public enum InclusionStatus
    {
        Include,
        Exclude
    }
}
