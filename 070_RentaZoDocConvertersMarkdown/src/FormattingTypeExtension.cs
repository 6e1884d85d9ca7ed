/*
 * Maps each emphasis kind of FormattingType to the Markdown marker characters that produce it, so
 * a caller can put the marker text back around emphasized content.
 */
namespace RentaZo.DocConverters.Markdown
{
    public static class FormattingTypeExtension
    {
        /// <summary>
        /// Converts a FormattingType to string marker.
        ///
        /// FormattingType.None => string.Empty
        /// </summary>
        /// <param name="formattingType"></param>
        /// <returns>Actual marker value</returns>
        public static string AsString(this FormattingType formattingType)
        {
            // None and any value outside the four listed markers both fall to an empty string, so
            // an unlisted value writes no marker instead of throwing.
            switch (formattingType)
            {
                case FormattingType.SingleAsterisk:
                {
                    return "*";
                }
                case FormattingType.DoubleAsterisk:
                {
                    return "**";
                }
                case FormattingType.SingleUnderline:
                {
                    return "_";
                }
                case FormattingType.DoubleUnderline:
                {
                    return "__";
                }
                case FormattingType.None:
                {
                    return string.Empty;
                }
                default:
                {
                    return string.Empty;
                }
            }
        }
    }
}
