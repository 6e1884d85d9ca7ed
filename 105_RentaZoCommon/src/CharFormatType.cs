namespace RentaZo.Common
{
    /// <summary>
    /// The kind of a CharFormat range.
    /// </summary>
    public enum CharFormatType
    {
        Bold,
        Italics,
        Underline,
        // The name the aligner's FormatVector (225) uses.
        Italic = Italics
    }
}
