namespace RentaZo.Common
{
    /// <summary>
    /// Converters implement this to supply HTML standing in for inline tags in previews.
    /// (082 holds an older copy in RentaZo.DocConverterFramework; its callers use this one.)
    /// </summary>
    public interface IITagPreviewInformationProvider
    {
        string GetHtmlReplacementForTag(ITag it, Segment seg);
    }
}
