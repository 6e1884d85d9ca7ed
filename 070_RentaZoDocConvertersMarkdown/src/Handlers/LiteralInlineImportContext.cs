/*
 * Holds per-call state for LiteralInlineHandler.Import. It includes the section text and
 * formatting it writes into, and the configuration whose EscapeOptions decide whether an escaped
 * first character is kept. It also holds the ImportContext that supplies the preview creator. No
 * section attributes are passed to the base.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class LiteralInlineImportContext : HandlerImportContextBase
    {
        public LiteralInlineImportContext(SectionText sectionText, ImportContext importContext, FormattingInformation formattingInformation,
            MarkdownConfiguration configuration, bool isInSetextHeading, int lineBreakInlineTagIdNumber, Dictionary<int, int> lineCountBelongingToOnePartLabel)
            : base(sectionText, null, formattingInformation, configuration.InterpretFormattingAsInlineTag, importContext.PreviewCreator, lineCountBelongingToOnePartLabel)
        {
            ImportContext = importContext;
            Configuration = configuration;
            IsInSetextHeading = isInSetextHeading;
            LineBreakInlineTagIdNumber = lineBreakInlineTagIdNumber;
        }

        public ImportContext ImportContext { get; }
        public MarkdownConfiguration Configuration { get; }
        /// <summary>
        /// Only inside a setext heading are two spaces or a backslash before a newline turned into
        /// a hard line break.
        /// </summary>
        public bool IsInSetextHeading { get; }
        /// <summary>
        /// Settable because a newline in a setext heading runs LineBreakHandler.Import, and the id
        /// that handler advanced is copied back here so later breaks continue the numbering.
        /// </summary>
        public int LineBreakInlineTagIdNumber { get; set; }
    }
}
