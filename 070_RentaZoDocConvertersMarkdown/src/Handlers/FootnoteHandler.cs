/*
 * Turns Markdig footnote references into empty "mq:mdfootnote" tags on import and writes footnote
 * tags back as bracketed labels on export. AddFootnoteLinkDefinitionMarkerTag wraps footnote
 * definitions in an open and close "mq:mdfootnotedef" pair. On export, the opening tag becomes
 * "[label]:" and the closing tag becomes nothing. Both tag kinds carry the footnote's order as
 * "id" and its label.
 */
using Markdig.Extensions.Footnotes;
using Markdig.Syntax;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class FootnoteHandler
    {
        #region Import

        public static void ImportFootnoteLink(FootnoteLink footnoteLink, SectionText sectionText, PreviewCreator previewCreator)
        {
            // Back links are not turned into tags, so only forward references appear in the
            // section text.
            if (footnoteLink.IsBackLink)
            {
                return;
            }

            var sectionTag = new SectionTag(SectionTag.Types.Empty, "mq:mdfootnote");
            sectionTag.Attributes.Add(new SectionAttribute("id", footnoteLink.Footnote.Order.ToString()));
            sectionTag.Attributes.Add(new SectionAttribute("label", footnoteLink.Footnote.Label));
            sectionTag.Attributes.Add(new SectionAttribute("index", footnoteLink.Index.ToString()));
            sectionText.AppendITag(sectionTag);

            // The preview creator may be null, in which case no preview info is recorded.
            previewCreator?.AddMarkdownInlineTagPreviewInfo(sectionTag, false);
        }

        #endregion

        #region Export

        public static string ExportFootnoteLink(SectionTag sectionTag)
        {
            if (sectionTag == null || sectionTag.Name != "mq:mdfootnote")
            {
                return string.Empty;
            }
            
            // A missing label attribute leaves null, which the interpolation writes as empty,
            // giving "[]".
            var footnoteLabel = sectionTag.Attributes.Find(att => att.Name == "label")?.Value;

            return $"[{footnoteLabel}]";
        }

        public static string ExportFootnoteDefinition(SectionTag sectionTag)
        {
            // Any tag type other than Close, including an empty tag, yields the definition prefix.
            if (sectionTag == null || sectionTag.Name != "mq:mdfootnotedef" || sectionTag.TagType == SectionTag.Types.Close)
            {
                return string.Empty;
            }

            var footnoteLabel = sectionTag.Attributes.Find(att => att.Name == "label")?.Value ?? string.Empty;

            return $"[{footnoteLabel}]:";
        }

        #endregion

        #region Helper

        public static void AddFootnoteLinkDefinitionMarkerTag(Footnote footnote, SectionText sectionText, bool isOpening = true)
        {
            // Callers pass false for the matching close tag after the definition's content.
            var sectionTagType = isOpening
                ? SectionTag.Types.Open
                : SectionTag.Types.Close;

            var sectionTag = new SectionTag(sectionTagType, "mq:mdfootnotedef");
            sectionTag.Attributes.Add(new SectionAttribute("id", footnote.Order.ToString()));
            sectionTag.Attributes.Add(new SectionAttribute("label", footnote.Label));

            sectionText.AppendITag(sectionTag);
        }

        #endregion
    }
}
