namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// One content object found by a connector.
    /// </summary>
    public class ContentObjectInfo
    {
        public string Name { get; set; }
        public string ContentId { get; set; }
        public InclusionStatus Inclusion { get; set; }
        public string Version { get; set; }
        public int Size { get; set; }
        public string[] TargetLangCodes { get; set; }
    }
}
