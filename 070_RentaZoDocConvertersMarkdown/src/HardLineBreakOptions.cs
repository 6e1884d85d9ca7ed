/*
 * Four ways to treat hard line breaks: segment splitting, inline tags, both, or skip.
 */
namespace RentaZo.DocConverters.Markdown
{
    public enum HardLineBreakOptions
    {
        StartNewSegment,
        ImportAsInlineTagAndStartNewSegment,
        ImportAsInlineTag,
        DoNotImport
    }
}
