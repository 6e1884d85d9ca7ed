namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// In-band control characters for the import process.
	/// </summary>
	/// <remarks>
	/// <para>Using the control characters could suppress previously visible characters.</para>
	/// </remarks>
	public class ImportControlCharacters
	{
		/// <summary>
		/// In-band control character marking an escaped character.
		/// This is a private use character.
		/// </summary>
		/// <remarks>
		/// All official filters shall escape this character, so that exporter
		/// does not have to worry about control characters.
		/// </remarks>
		public const char ConvertControllerEscapeCharacter = '\uE033';

		/// <summary>
		/// In-band control character marking the segment part.
		/// This is a private use character.
		/// </summary>
		public const char SegmentPartBreakChar = '\uE020';

		/// <summary>
		/// In-band control character marking the strong segment part.
		/// This is a private use character.
		/// </summary>
		public const char SegmentPartStrongBreakChar = '\uE023';

		/// <summary>
		/// In-band control character marking the end of the content of a section.
		/// This is a private use character.
		/// </summary>
		public const char SegmentBreakChar = '\uE021';

		/// <summary>
		/// In-band control character marking that the following content
		/// should not be interpreted as a translatable segment.
		/// This is a private use character.
		/// </summary>
		public const char NoSegmentChar = '\uE022';

		/// <summary>
		/// In-band control character marking the end of the entire content.
		/// This character may not occur in a content string.
		/// </summary>
		public const char EofChar = '\0';

		/// <summary>
		/// In-band control character marking the start of bold text.
		/// This is a private use character.
		/// </summary>
		public const char BoldStartChar = '\uE000';

		/// <summary>
		/// In-band control character marking the end of bold text.
		/// This is a private use character.
		/// </summary>
		public const char BoldEndChar = '\uE001';

		/// <summary>
		/// In-band control character marking the start of italic text.
		/// This is a private use character.
		/// </summary>
		public const char ItalicStartChar = '\uE002';

		/// <summary>
		/// In-band control character marking the end of italic text.
		/// This is a private use character.
		/// </summary>
		public const char ItalicEndChar = '\uE003';

		/// <summary>
		/// In-band control character marking the start of underline text.
		/// This is a private use character.
		/// </summary>
		public const char UnderlineStartChar = '\uE004';

		/// <summary>
		/// In-band control character marking the end of underline text.
		/// This is a private use character.
		/// </summary>
		public const char UnderlineEndChar = '\uE005';

        /// <summary>
        /// In-band control character marking a formatting tag.
        /// This is a private use character.
        /// </summary>
        public const char InlineTagOpenChar = '\uE010';
        /// <summary>
        /// These mark closing and self-closing formatting tags. They pair with InlineTagOpenChar.
        /// </summary>
        public const char InlineTagCloseChar = '\uE011';
        public const char InlineTagOpenCloseChar = '\uE012';

        /// <summary>
		/// In-band control character marking the start of right-to-left run inside a left-to-right run.
		/// This is a private use character.
		/// </summary>
        public const char RightLoLeftRunStartChar = '\uE034';

        /// <summary>
		/// In-band control character marking the end of right-to-left run inside a left-to-right run.
		/// This is a private use character.
		/// </summary>
        public const char RightLoLeftRunEndChar = '\uE035';

        /// <summary>
        /// In-band control character for source language segmentation.
        /// This is a private use character.
        /// </summary>
        public const char UseSourceLanguageRulesForSegmentationChar = '\uE030';

        /// <summary>
        /// In-band control character for target language segmentation.
        /// This is a private use character.
        /// </summary>
        public const char UseTargetLanguageRulesForSegmentationChar = '\uE031';

        /// <summary>
        /// In-band control character marking the start of superscript text.
        /// This is a private use character.
        /// </summary>
        public const char SuperscriptStartChar = '\uE036';

        /// <summary>
        /// In-band control character marking the end of superscript text.
        /// This is a private use character.
        /// </summary>
        public const char SuperscriptEndChar = '\uE037';

        /// <summary>
        /// In-band control character marking the start of subscript text.
        /// This is a private use character.
        /// </summary>
        public const char SubscriptStartChar = '\uE038';

        /// <summary>
        /// In-band control character marking the end of subscript text.
        /// This is a private use character.
        /// </summary>
        public const char SubscriptEndChar = '\uE039';
        /// <summary>
		/// In-band control character marking the start of track change in the text.
		/// This is a private use character.
		/// </summary>
        public const char TrackChangeStartChar = '\uE040';

        /// <summary>
        /// In-band control character marking the end of track change in the text.
        /// This is a private use character.
        /// </summary>
        public const char TrackChangeEndChar = '\uE041';

        /// <summary>
        /// Checks if a character is a convert control character.
        /// </summary>
        /// <param name="c">Character to be checked.</param>
        /// <returns>True if the character is a convert control character, false otherwise.</returns>
        public static bool IsConvertControlCharacter(char c)
        {
            // This list covers all of the constants above. When adding a new control character,
            // add it to this switch too.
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
                // EofChar is '\0', so any NUL in the text is treated as a control character.
                case EofChar:
                case InlineTagOpenChar:
                case InlineTagCloseChar:
                case InlineTagOpenCloseChar:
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
                default:
                    return false;
            }
        }
    }
}
