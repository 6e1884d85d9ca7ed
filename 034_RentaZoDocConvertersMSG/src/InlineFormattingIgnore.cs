/*
 * Rebuilds a section's source text without the characters tagged with span formatting, keeping
 * each other character's bold, italic, underline, superscript and subscript flags. The new section
 * gets one unsegmented meta spanning the whole new text. That meta carries the old single meta's
 * part labels and context, and the new section carries the old translation attributes.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    internal static class InlineFormattingIgnore
    {
        /// <summary>
        /// Only a tag named span counts as inline formatting; every other name returns false.
        /// </summary>
        static private bool isInlineFormatting(SectionTag tag)
        {
            var tagName = tag.Name;
            switch (tagName)
            {
                case "span":
                    return true;
            }
            return false;
        }


        // Really simple: the formatting is ignored per character
        internal static SectionImportResult IgnoreInlineFormatting(SectionImportResult section)
        {
            var newText = new SectionText();
            foreach (var c in section.Section.Source.Chars)
            {
                // Untagged characters and characters with a non-span tag are copied; span-tagged
                // characters are dropped.
                if (c.ITag == null || !isInlineFormatting(c.ITag))
                {
                    newText.AppendString(
                        c.Char.ToString(), c.FmtBold, c.FmtItalic, c.FmtUnderline, c.FmtSuper, c.FmtSub);
                }
            }
            var newSection = new TranslatableSection(newText, null, section.Section.SegmentationMode, section.Section.SplitJoinMode, true);
            // The meta starts at offset 0 and covers the whole rebuilt text, with no segmentation
            // and no splitting or joining.
            var newMeta = newSection.CreateNewMeta(false, newSection.Source.Length, 0,
                SectionSegmentationMode.NoSegmentation,
                SectionSplitJoinMode.NothingAllowed);
            // This check runs after the text is rebuilt; a section with no metas passes it and
            // fails at MetaList[0] below.
            if (section.Section.MetaList.Count > 1)
            {
                throw new Exception("Section contains more then one meta!");
            }

            foreach (var label in section.Section.MetaList[0].PartLabels)
            {
                newMeta.PartLabels.Add(label);
            }
            newMeta.Context = section.Section.MetaList[0].Context;
            newSection.TransAttrMap = section.Section.TransAttrMap;
            return new SectionImportResult(
                    section.LabelMapping, newSection);
        }
    }
}
