/*
 * Converts a section tag's open, close or empty kind into the matching inline tag kind, where
 * empty becomes a combined open-close tag.
 */
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class InlineTagHelper
    {
        public static ExITagType ConvertTagType(SectionTag.Types tagType)
        {
            switch (tagType)
            {
                case SectionTag.Types.Open:
                    return ExITagType.Open;
                case SectionTag.Types.Close:
                    return ExITagType.Close;
                case SectionTag.Types.Empty:
                    return ExITagType.OpenClose;
                default:
                    // Any value outside the three handled kinds throws instead of falling back to
                    // a default.
                    throw new System.Exception("Tag type not supported!");
            }
        }
    }
}
