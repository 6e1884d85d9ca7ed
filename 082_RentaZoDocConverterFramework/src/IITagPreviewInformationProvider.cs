/*
 * Declares one method that maps a tag and its segment to a replacement string.
 */
namespace RentaZo.DocConverterFramework
{
    public interface IITagPreviewInformationProvider
    {
        // Methods
        string GetHtmlReplacementForTag(RentaZo.Common.ITag it, RentaZo.Common.Segment seg);
    }
}
