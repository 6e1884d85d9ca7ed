namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Control characters intended for the import process.
	/// </summary>
	public class ImportControlCharacters
	{
		/// <summary>
		/// Control character as the escapet start/ stop in string.
		/// </summary>
		public const char ConvertControllerEscapeCharacter = '\uE033';

		/// <summary>
		/// Break segment part to two segments.
		/// </summary>
		public const char SegmentPartBreakChar = '\uE020';

		/// <summary>
		/// Break segment part to two segments unless there is a markup tag between them.
		/// </summary>
		public const char SegmentPartStrongBreakChar = '\uE023';

		/// <summary>
		/// Break the sentence to two TranslatableSection instances.
		/// </summary>
		public const char SegmentBreakChar = '\uE021';

		/// <summary>
		/// No segmentation here.
		/// </summary>
		public const char NoSegmentChar = '\uE022';

		/// <summary>
		/// Special control character that is used in SegmentationTextExtension as end of text indication.
		/// </summary>
		public const char EofChar = '\0';

		/// <summary>
		/// Stigmata types below are needed because some XML file formats, like SDLXLIFF,
		/// cannot contain certain types of inline tags. Therefore, translatable texts
		/// that are to be stored in SDLXLIFF files must not contain them and instead use this
		/// kind of stigmata.
		/// </summary>
		public const char BoldStartChar = '\uE000';
		public const char BoldEndChar = '\uE001';
		public const char ItalicStartChar = '\uE002';
		public const char ItalicEndChar = '\uE003';
		public const char UnderlineStartChar = '\uE004';
		public const char UnderlineEndChar = '\uE005';
		public const char InlineTagOpenChar = '\uE010';
		public const char InlineTagCloseChar = '\uE011';
		public const char InlineTagOpenCloseChar = '\uE012';
		public const char RightLoLeftRunStartChar = '\uE034';
		public const char RightLoLeftRunEndChar = '\uE035';
		public const char UseSourceLanguageRulesForSegmentationChar = '\uE030';
		public const char UseTargetLanguageRulesForSegmentationChar = '\uE031';
		public const char SuperscriptStartChar = '\uE036';
		public const char SuperscriptEndChar = '\uE037';
		public const char SubscriptStartChar = '\uE038';
		public const char SubscriptEndChar = '\uE039';
		public const char TrackChangeStartChar = '\uE040';
		public const char TrackChangeEndChar = '\uE041';

        /// <summary>
        /// Only these listed markers count. SegmentPartStrongBreakChar is in the list, so it
        /// returns true here.
        /// </summary>
        public static bool IsConvertControlCharacter(char c)
        {
            switch (c)
            {
                case BoldStartChar:
                case BoldEndChar:
                case ItalicStartChar:
                case ItalicEndChar:
                case UnderlineStartChar:
                case UnderlineEndChar:
                case SegmentBreakChar:
                case SegmentPartBreakChar:
                case SegmentPartStrongBreakChar:
                case NoSegmentChar:
                // The NUL character is included, so any '\0' in text is treated as a control
                // character.
                case EofChar:
                case InlineTagOpenChar:
                case InlineTagCloseChar:
                case InlineTagOpenCloseChar:
                // The escape character counts as a control character too.
                case ConvertControllerEscapeCharacter:
                case RightLoLeftRunStartChar:
                case RightLoLeftRunEndChar:
                case UseSourceLanguageRulesForSegmentationChar:
                case UseTargetLanguageRulesForSegmentationChar:
                case SuperscriptStartChar:
                case SuperscriptEndChar:
                case SubscriptStartChar:
                case SubscriptEndChar:
                case TrackChangeStartChar:
                case TrackChangeEndChar:
                    return true;
            }

            return false;
        }
    }
}
