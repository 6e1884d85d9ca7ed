namespace RentaZo.DocConverters.PPTX
{
    /// <summary>How the PPTX filter imports formatting tags (no part held the enum; written from its settings controls).</summary>
    public enum PPTXImportType
    {
        Inline,
        RentaZo
    }
}
