/*
 * Bundles read-only settings for LiteralInlineHandler.Export and its helpers, all set once in the
 * constructor.
 */
using System.Collections.Generic;
using Markdig.Syntax.Inlines;
using RentaZo.Common;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// Context used by LiteralInlineHandler.Export().
    /// </summary>
    internal class LiteralInlineExportContext
    {
        public ExportContext ExportContext { get; }
        public NumberOfFormattingsUsed NumberOfFormattingsUsed { get; }
        /// <summary>
        /// Keyed by part label. A count above 1, combined with SoftLineBreakOptions
        /// DoNotImportButGenerateAverageLength, makes Export split the target into that many lines
        /// of roughly equal length.
        /// </summary>
        public Dictionary<int, int> LineCountBelongingToOnePartLabel { get; }
        public SoftLineBreakOptions SoftLineBreakOptions { get; }
        public bool InterpretFormattingAsInlineTag { get; }
        /// <summary>
        /// Passed to FormattingHandler.Export in WriteResult, together with EscapeOptions,
        /// NumberOfFormattingsUsed and InterpretFormattingAsInlineTag.
        /// </summary>
        public string QuoteBlockChars { get; }
        public EscapeOptions EscapeOptions { get; }

        public LiteralInlineExportContext(ExportContext exportContext, NumberOfFormattingsUsed numberOfFormattingsUsed, Dictionary<int, int> lineCountBelongingToOnePartLabel, SoftLineBreakOptions softLineBreakOptions, bool interpretFormattingAsInlineTag, string quoteBlockChars, EscapeOptions escapeOptions)
        {
            ExportContext = exportContext;
            NumberOfFormattingsUsed = numberOfFormattingsUsed;
            LineCountBelongingToOnePartLabel = lineCountBelongingToOnePartLabel;
            SoftLineBreakOptions = softLineBreakOptions;
            InterpretFormattingAsInlineTag = interpretFormattingAsInlineTag;
            QuoteBlockChars = quoteBlockChars;
            EscapeOptions = escapeOptions;
        }
    }
}
