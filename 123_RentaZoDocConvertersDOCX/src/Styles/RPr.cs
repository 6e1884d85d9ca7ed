namespace RentaZo.DocConverters.DOCX
{
    /// <summary>Run properties of a style (no part held it; written from the DOCX converter's calls).</summary>
    public class RPr : PropertyBase
    {
    }
}
