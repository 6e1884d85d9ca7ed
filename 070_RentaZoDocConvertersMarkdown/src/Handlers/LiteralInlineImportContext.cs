using RentaZo.DocConverters.Markdown.Export;
using RentaZo.DocConverters.Markdown.Import;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// The setext flag switches on hard break and line ending handling. LineBreakInlineTagIdNumber
    /// is settable because line breaks created here advance it.
    /// </summary>
    internal class LiteralInlineImportContext : HandlerImportContextBase
    {
        /// <summary>
        /// Needed so tab tags can use its preview creator.
        /// </summary>
        public ImportContext ImportContext { get; }
        public MarkdownConfiguration Configuration { get; }
        public bool IsInSetextHeading { get; }
        public int LineBreakInlineTagIdNumber { get; set; }
    }
}
