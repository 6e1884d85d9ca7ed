using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// The control characters the converter hands to the character based convert controller (after
    /// ImportControlCharacters.ConvertControllerEscapeCharacter), by the converter's names for them.
    /// </summary>
    internal static class ConverterControlChars
    {
        public const char StartBoldTagInIdml = ImportControlCharacters.BoldStartChar;
        public const char EndBoldTagInIdml = ImportControlCharacters.BoldEndChar;
        public const char StartItalicTagInIdml = ImportControlCharacters.ItalicStartChar;
        public const char EndItalicTagInIdml = ImportControlCharacters.ItalicEndChar;
        public const char StartUnderlineTagInIdml = ImportControlCharacters.UnderlineStartChar;
        public const char EndUnderlineTagInIdml = ImportControlCharacters.UnderlineEndChar;
        public const char StartSuperTagInIdml = ImportControlCharacters.SuperscriptStartChar;
        public const char EndSuperTagInIdml = ImportControlCharacters.SuperscriptEndChar;
        public const char StartSubTagInIdml = ImportControlCharacters.SubscriptStartChar;
        public const char EndSubTagInIdml = ImportControlCharacters.SubscriptEndChar;
        public const char FormattingRightToLeftStart = ImportControlCharacters.RightLoLeftRunStartChar;
        public const char FormattingLeftToRightStart = ImportControlCharacters.RightLoLeftRunEndChar;
        public const char StartInlineTag = ImportControlCharacters.InlineTagOpenChar;
        public const char InlineTag = ImportControlCharacters.InlineTagOpenCloseChar;
        // A segment-part tag's content is a segment part; a tag that breaks the segment after it ends it.
        public const char StartTagContentControler = ImportControlCharacters.SegmentPartBreakChar;
        public const char EndTagContentControler = ImportControlCharacters.SegmentBreakChar;
        public const char TrackChangeStartTag = ImportControlCharacters.TrackChangeStartChar;
        public const char TrackChangeEndTag = ImportControlCharacters.TrackChangeEndChar;
    }
}
