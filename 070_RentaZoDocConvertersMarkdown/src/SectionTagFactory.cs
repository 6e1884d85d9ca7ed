/*
 * Builds a SectionTag whose tag name is chosen by two flags and which carries the given value plus
 * optional extra-information attributes.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown
{
    internal static class SectionTagFactory
    {
        public static SectionTag CreateSectionTag(string value, SectionTag.Types type = SectionTag.Types.Empty, bool isMdFormatTag = false, bool isBasicFormatting = true, string preExtraInformation = "", string postExtraInformation = "")
        {
            // This name is kept whenever isMdFormatTag is false; isBasicFormatting only matters
            // when isMdFormatTag is true.
            string tagName = "mq:ch";

            if (isMdFormatTag)
            {
                if (isBasicFormatting)
                {
                    tagName = "mq:mdbasicfmt";
                }
                else
                {
                    tagName = "mq:mdfmt";
                }
            }

            SectionTag sectionTag = new SectionTag(type, tagName);
            // The "val" attribute is always added, even for an empty value.
            sectionTag.Attributes.Add(new SectionAttribute("val", value));

            // A null or empty string adds no attribute, so a tag may carry "val" alone.
            if (!string.IsNullOrEmpty(preExtraInformation))
            {
                sectionTag.Attributes.Add(new SectionAttribute("preextra", preExtraInformation));
            }

            if (!string.IsNullOrEmpty(postExtraInformation))
            {
                sectionTag.Attributes.Add(new SectionAttribute("postextra", postExtraInformation));
            }
            return sectionTag;
        }
    }
}
