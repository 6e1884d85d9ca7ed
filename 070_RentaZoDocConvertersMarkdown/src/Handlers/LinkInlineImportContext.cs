using Markdig.Syntax;
using RentaZo.DocConverters.Markdown.Import;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// Carries the id numbered for the current link tag.
    /// </summary>
    internal class LinkInlineImportContext : HandlerImportContextBase
    {
        public int LinkInlineTagIdNumber { get; }
    }

    /// <summary>
    /// Also needs ImportContext, because definitions write to the skeleton and add their own
    /// section.
    /// </summary>
    internal class LinkReferenceDefinitionImportContext : HandlerImportContextBase
    {
        public ImportContext ImportContext { get; }
        public int LinkInlineTagIdNumber { get; }
    }
}
