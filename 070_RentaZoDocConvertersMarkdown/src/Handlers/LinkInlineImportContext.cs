/*
 * Carries what the link handlers need during import. LinkInlineImportContext is used by
 * OpeningLinkInlineImport with the caller's formatting state, and passes no line-count dictionary
 * to the base. LinkReferenceDefinitionImportContext is used by ImportLinkReferenceDefinition; it
 * has no formatting information, takes its preview creator from ImportContext, and keeps
 * ImportContext for skeleton writing, sections and the part label.
 */
using System.Collections.Generic;
using Markdig.Syntax;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class LinkInlineImportContext : HandlerImportContextBase
    {
        public LinkInlineImportContext(SectionText sectionText, List<SectionAttribute> sectionAttributes, FormattingInformation formattingInformation,
            bool interpretFormattingAsInlineTag, PreviewCreator previewCreator, int linkInlineTagIdNumber)
            : base(sectionText, sectionAttributes, formattingInformation, interpretFormattingAsInlineTag, previewCreator, null)
        {
            LinkInlineTagIdNumber = linkInlineTagIdNumber;
        }

        /// <summary>
        /// Written as the tag's id attribute; it is fixed when the context is created, so the
        /// caller supplies a new number for each link.
        /// </summary>
        public int LinkInlineTagIdNumber { get; }
    }

    internal class LinkReferenceDefinitionImportContext : HandlerImportContextBase
    {
        public LinkReferenceDefinitionImportContext(SectionText sectionText, List<SectionAttribute> sectionAttributes, ImportContext importContext,
            Dictionary<int, int> lineCountBelongingToOnePartLabel, int linkInlineTagIdNumber)
            : base(sectionText, sectionAttributes, null, false, importContext.PreviewCreator, lineCountBelongingToOnePartLabel)
        {
            ImportContext = importContext;
            LinkInlineTagIdNumber = linkInlineTagIdNumber;
        }

        public ImportContext ImportContext { get; }
        public int LinkInlineTagIdNumber { get; }
    }
}
