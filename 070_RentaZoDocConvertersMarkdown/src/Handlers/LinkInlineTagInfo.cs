/*
 * Records which link-related tag was found: none, opening, closing or reference definition.
 */
namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal enum LinkInlineTagInfo
    {
        None,
        FoundOpeningLinkInlineTag,
        FoundClosingLinkInlineTag,
        FoundLinkReferenceDefinitionTag
    }
}
