/*
 * Maps a section tag's open, close or empty kind onto the matching inline tag type, with Empty
 * becoming OpenClose; any other kind throws, so callers may pass only these three.
 */
using RentaZo.Common;
using System;

namespace RentaZo.DocConverterFramework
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
                    throw new Exception("Tag type not supported!");
            }
        }
    }
}
