using System.Collections.Generic;
using Markdig.Helpers;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class AutolinkInlineHandler
    {
        public static void Import(AutolinkInline autolinkInline, AutolinkInlineImportContext autolinkInlineImportContext)
        {
            // A null Url is treated as empty so the tag always carries a "url" attribute and
            // Export never has to handle its absence.
            string url = autolinkInline.Url ?? string.Empty;

            var autolinkSectionTag = new SectionTag(SectionTag.Types.Empty, "mq:mdautolink");

            var urlSectionAttribute = new SectionAttribute("url", url);
            // An empty URL is kept on the tag but not offered for translation, since there is
            // nothing to translate.
            if (!string.IsNullOrEmpty(url))
            {
                urlSectionAttribute.IsTranslatable = true;
                autolinkInlineImportContext.SectionAttributes.Add(urlSectionAttribute);
            }
            autolinkSectionTag.Attributes.Add(urlSectionAttribute);

            // Stored as "True" or "False"; Export does not read it, so it only carries information
            // for the tag itself.
            autolinkSectionTag.Attributes.Add(new SectionAttribute("isEmail", autolinkInline.IsEmail.ToString()));
            
            FormattingHandler.AppendSectionTagToSectionText(
                autolinkInlineImportContext.SectionText,
                autolinkInlineImportContext.FormattingInformation,
                autolinkInlineImportContext.InterpretFormattingAsInlineTag,
                autolinkSectionTag,
                autolinkInlineImportContext.PreviewCreator);
        }

        /// <summary>
        /// Rebuilds the autolink from the tag alone, for example a url attribute of "example.com"
        /// gives "&lt;example.com&gt;".
        /// </summary>
        public static string Export(SectionTag sectionTag)
        {            
            // sectionTags are tracked by their sections, so if we get here, this is automatically a sectionTag. So it does not need to be checked for null.
            // But in the future, if the exporter's code changes, those sectionTags can be of other types, 
            // and some circumstances may arise in which we need to export tags as well.
            // So it is checked here, for safety.
            if (sectionTag == null || sectionTag.Name != "mq:mdautolink")
                return string.Empty;

            // The translated URL is written back exactly as stored; no escaping is applied here.
            var encodedUrl = sectionTag.Attributes.Find(att => att.Name == "url")?.Value ?? string.Empty;

            // The '<'s and '>'s need to be put back in the export.
            return "<" + encodedUrl + ">";
        }
    }

    internal class AutolinkInlineImportContext : HandlerImportContextBase
    {
        public AutolinkInlineImportContext(
            SectionText sectionText,
            List<SectionAttribute> sectionAttributes,
            FormattingInformation formattingInformation,
            bool interpretFormattingAsInlineTag,
            RentaZo.DocConverters.Markdown.Preview.PreviewCreator previewCreator) :
            base(sectionText, sectionAttributes, formattingInformation, interpretFormattingAsInlineTag, previewCreator,
                new Dictionary<int, int>())
        {
        }
    }
}
