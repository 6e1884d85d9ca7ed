using Markdig.Extensions.Emoji;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class EmojiHandler
    {
        public static void Import(EmojiInline emojiInline, EmojiImportContext emojiImportContext)
        {
            // The preview is the emoji text as it was in the source, kept apart from the Match
            // value used on export.
            var preview = emojiInline.Content.Text.Substring(emojiInline.Content.Start, emojiInline.Content.Length);
            // A null Match is stored as empty, so Export then writes nothing for this emoji.
            string content = emojiInline.Match ?? string.Empty;

            var sectionTag = new SectionTag(SectionTag.Types.Empty, "mq:mdemoji");

            // Neither attribute is marked translatable, so the emoji is protected and returns
            // unchanged.
            sectionTag.Attributes.Add(new SectionAttribute("content", content));
            sectionTag.Attributes.Add(new SectionAttribute("preview", preview));

            FormattingHandler.AppendSectionTagToSectionText(
                emojiImportContext.SectionText,
                emojiImportContext.FormattingInformation,
                emojiImportContext.InterpretFormattingAsInlineTag,
                sectionTag,
                emojiImportContext.PreviewCreator);

            emojiImportContext.PreviewCreator?.AddMarkdownInlineTagPreviewInfo(sectionTag);
        }

        public static string Export(SectionTag sectionTag)
        {
            // sectionTags are tracked by their sections, so if we get here, this is automatically a sectionTag. So it does not need to be checked for null.
            // But in the future, if the exporter's code changes, those sectionTags can be of other types, 
            // and some circumstances may arise in which we need to export tags as well.
            // So it is checked here, for safety.
            if (sectionTag == null || sectionTag.Name != "mq:mdemoji")
                return string.Empty;

            // Export writes the matched emoji text, not the preview.
            return sectionTag.Attributes.Find(att => att.Name == "content")?.Value ?? string.Empty;
        }
    }

    internal class EmojiImportContext : HandlerImportContextBase
    {
        public EmojiImportContext(SectionText sectionText,
            List<SectionAttribute> sectionAttributes,
            FormattingInformation formattingInformation,
            bool interpretFormattingAsInlineTag, 
            RentaZo.DocConverters.Markdown.Preview.PreviewCreator previewCreator,
            Dictionary<int, int> lineCountBelongingToOnePartLabel) : 
            base(sectionText, sectionAttributes, formattingInformation, 
            interpretFormattingAsInlineTag, previewCreator, lineCountBelongingToOnePartLabel)
        {
        }
    }
}
