using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// Base class to unify the context of handle methods for implementing IMarkdownHandler and IMarkdownInlineHandler interfaces.
    /// </summary>
    internal abstract class HandlerImportContextBase
    {
        /// <summary>
        /// Bundles the shared state that every import handler needs, so handler signatures stay the
        /// same.
        /// </summary>
        protected HandlerImportContextBase(SectionText sectionText, List<SectionAttribute> sectionAttributes,
            FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag,
            PreviewCreator previewCreator, Dictionary<int, int> lineCountBelongingToOnePartLabel)
        {
            SectionText = sectionText;
            SectionAttributes = sectionAttributes;
            FormattingInformation = formattingInformation;
            InterpretFormattingAsInlineTag = interpretFormattingAsInlineTag;
            PreviewCreator = previewCreator;
            LineCountBelongingToOnePartLabel = lineCountBelongingToOnePartLabel;
        }

        /// <summary>
        /// Gets current section text
        /// </summary>
        public SectionText SectionText { get; }

        /// <summary>
        /// Gets current section attributes
        /// </summary>
        public List<SectionAttribute> SectionAttributes { get; }

        /// <summary>
        /// Gets current formatting information
        /// </summary>
        public FormattingInformation FormattingInformation { get; }

        /// <summary>
        /// Gets a value indicating whether the import process is Inline or Basic
        /// </summary>
        public bool InterpretFormattingAsInlineTag { get; }

        /// <summary>
        /// Gets preview creator
        /// </summary>
        public PreviewCreator PreviewCreator { get; }

        /// <summary>
        /// Gets a dictionary containing the line count of every multi-line link referrence
        /// </summary>
        public Dictionary<int, int> LineCountBelongingToOnePartLabel { get; }
    }

    /// <summary>
    /// Holds HTML blocks and the running block number used to name each block's separate file.
    /// </summary>
    internal class HtmlBlockImportContext
    {
        public HtmlBlockImportContext(List<Markdig.Syntax.HtmlBlock> htmlBlocks, int htmlBlockFileNumber,
            ImportContext importContext)
        {
            HtmlBlocks = htmlBlocks;
            HtmlBlockFileNumber = htmlBlockFileNumber;
            ImportContext = importContext;
        }

        /// <summary>
        /// Gets or sets HTML block elements. A separate markdown case file is created for each HTML block.
        /// </summary>
        public List<Markdig.Syntax.HtmlBlock> HtmlBlocks { get; private set; }

        /// <summary>
        /// Gets or sets the number of the HTML block. It is needed for generating former structures and for creating separate files for each HTML block.
        /// </summary>
        public int HtmlBlockFileNumber { get; private set; }

        /// <summary>
        /// Gets or sets importContext.
        /// </summary>
        public ImportContext ImportContext { get; private set; }
    }
}
