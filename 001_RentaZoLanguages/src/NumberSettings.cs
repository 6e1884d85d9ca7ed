using System.Linq;

namespace RentaZo.Languages
{
    /// <summary>
    /// Per-language number formatting; the static arrays list candidate characters used when
    /// recognising numbers regardless of language.
    /// </summary>
    public class NumberSettings
    {
        /// <summary>
        /// Legit decimal separators: period/full stop or comma, also in their fullwidth forms
        /// </summary>
        private static char[] decimalSeparators = new char[] { '.', ',', '．', '，' };

        /// <summary>
        /// Characters that might be considered a group separator.
        /// </summary>
        private static char[] groupSeparators = new char[] { '.', ',', '．', '，', ' ', '\u00A0', '\'', 'ʻ', 'ʼ', '‘', '’' };

        /// <summary>
        /// Characters that might be considered a negative number sign
        /// </summary>
        private static char[] negativeSigns = new char[] { '-', '–', '−', '‐' , '－' };

        public readonly string LanguageCode;

        /// <summary>
        /// Decimal separator character used in this language. dot/full stop "." or comma ","
        /// </summary>
        public readonly char DecimalSeparator;

        /// <summary>
        /// Character used for indicating a number is negative.
        /// </summary>
        public readonly char NegativeSign;

        /// <summary>
        /// Number grouping character used in this language. The character used for separating
        /// thousands, for example.
        /// </summary>
        public readonly char NumberGroupingChar;

        /// <summary>
        /// Zero character used in this language, which may differ from "0" if the language
        /// uses a different numeral system.
        /// </summary>
        public readonly char ZeroCharacter;
        
        /// <summary>
        /// Whether the language uses a space instead of a period "." for a decimal separator
        /// </summary>
        public readonly bool SpaceMeasurement;

        /// <summary>
        /// Whether the language requires a number grouping character even if the value is less than a thousand
        /// </summary>
        public readonly bool ForceGrouping;

        /// <summary>
        /// Whether the language never uses a number grouping character.
        /// </summary>
        public readonly bool NoGrouping;

        /// <summary>
        /// Whether numbers in this language can be localized.
        /// </summary>
        public readonly bool FormatNumbers;

        /// <summary>
        /// Constructor, which is used to fill or extend the predefined NumberSettings list with language-specific data.
        /// </summary>
        public NumberSettings(string langCode, LanguageData.InnerNumberSettings numSettings)
        {
            LanguageCode = langCode;
            DecimalSeparator = numSettings.DecimalSeparator;
            NegativeSign = numSettings.NegativeSign;
            NumberGroupingChar = numSettings.NumberGroupingChar;
            ZeroCharacter = numSettings.ZeroCharacter;
            SpaceMeasurement = numSettings.SpaceMeasurement;
            ForceGrouping = numSettings.ForceGrouping;
            NoGrouping = numSettings.NoGrouping;
            FormatNumbers = numSettings.FormatNumbers;
        }

        public NumberSettings(string langCode, char decSep, char negativeSign, char groupChar, char zeroChar, bool spaceMeasurement, bool forceGrouping, bool noGrouping, bool formatNumbers)
        {
            LanguageCode = langCode;
            DecimalSeparator = decSep;
            NegativeSign = negativeSign;
            NumberGroupingChar = groupChar;
            ZeroCharacter = zeroChar;
            SpaceMeasurement = spaceMeasurement;
            ForceGrouping = forceGrouping;
            NoGrouping = noGrouping;
            FormatNumbers = formatNumbers;
        }

        /// <summary>
        /// Gets an array of legit decimal separator characters
        /// </summary>
        public static char[] DecimalSeparators
        {
            // Returns the shared array itself, so a caller that writes into it changes it for
            // every user.
            get
            {
                return decimalSeparators;
            }
        }

        /// <summary>
        /// Gets an array of legit group separator characters
        /// </summary>
        public static char[] GroupSeparators
        {
            get
            {
                return groupSeparators;
            }
        }

        /// <summary>
        /// Gets an array of legit negative sign characters
        /// </summary>
        public static char[] NegativeSigns
        {
            get
            {
                return negativeSigns;
            }
        }
    }
}
