using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;

namespace RentaZo.QA
{
    /// <summary>
    /// The specified configuration on language level needs to be kept separately for every language.
    /// When the tool will run in a different language the configuration for that language need to be loaded.
    /// For that this specific configuration class is used.
    /// This class is a parallel with the configs under the key tag compare-editor-spell-check-words where we have tags for every language.
    /// </summary>
    [Serializable]
    public class QALanguageSpecificConfiguration
    {
        private string lang;
        /// <summary>
        /// The language for this configuration
        /// </summary>
        public string Lang
        {
            get{return lang;}
            set{lang = value;}
        }

        private bool checkForSpacesAroundSymbol;
        /// <summary>
        /// Indicated if the Checking for Whitespaces is enabled.
        /// </summary>
        public bool CheckForSpacesAroundSymbol
        {
            get { return checkForSpacesAroundSymbol; }
            set { checkForSpacesAroundSymbol = value; }
        }

        /// <summary>
        /// The list starts empty rather than null, so the Contains methods and Clone work on a new
        /// instance.
        /// </summary>
        private List<QASpaceSymbol> spacingOption = new List<QASpaceSymbol>();
        /// <summary>
        /// Specifies a symbol with his property regarding of being allowed or preferred before or after.
        /// </summary>
        public List<QASpaceSymbol> SpacingOption
        {
            get { return spacingOption; }
            set { spacingOption = value; }
        }

        /// <summary>
        /// Checks if the passed char is contained inside the SpacingOption array. The comparison is made thru the symbols
        /// </summary>
        /// <param name="c">char that needs to be checked if is already in the SpacingOption array.</param>
        public bool SpacingOptionContains(char c)
        {
            // A linear search by symbol that stops at the first match. Duplicate symbols in the
            // list do not change the result.
            foreach (QASpaceSymbol ss in this.SpacingOption)
            {
                if (ss.Symbol == c)
                {
                    return true;
                }
            }
            return false;
        }
        private List<QASymbolsCategorizedQAB> qabOptions = new List<QASymbolsCategorizedQAB>();
        public List<QASymbolsCategorizedQAB> QabOptions
        {
            get { return qabOptions; }
            set { qabOptions = value; }
        }

        /// <summary>
        /// Checks if the passed char is contained inside the QABOptions array. The comparison is made thru the symbols
        /// </summary>
        /// <param name="c">char that needs to be checked if is already in the QABOptions array.</param>
        public bool QABOptionContains(char c)
        {
            foreach (QASymbolsCategorizedQAB ss in this.QabOptions)
            {
                if (ss.Symbol == c)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Number checking is on by default, while the other check flags start off.
        /// </summary>
        private bool checkForNonStandardNumbering = true;
        /// <summary>
        /// Indicate if the checkin for non-standard represntation is enabled or disabled.
        /// </summary>
        public bool CheckForNonStandardNumbering
        {
            get { return checkForNonStandardNumbering; }
            set { checkForNonStandardNumbering = value; }
        }

        [Serializable]
        public enum QANumberDigitGrouping
        {
            /// <summary>
            /// The comments give the character each value stands for. nothing means no grouping
            /// character is used.
            /// </summary>
            space, //U+0020
            comma, //,
            period, //.
            nothing
        }

        /// <summary>
        /// Applies to numbers whose absolute value is below 1,000,000; for example 12,345 uses this
        /// setting.
        /// </summary>
        private QANumberDigitGrouping digitGroupingForLess;
        /// <summary>
        /// Digit grouping char for the numbers less in absolute value than 1E6.
        /// </summary>
        public QANumberDigitGrouping DigitGroupingForLess
        {
            get { return digitGroupingForLess; }
            set { digitGroupingForLess = value; }
        }

        /// <summary>
        /// Applies from 1,000,000 upward, so a language can group large numbers differently from
        /// small ones.
        /// </summary>
        private QANumberDigitGrouping digitGroupingForGrater;
        /// <summary>
        /// Digit grouping char for the numbers greater or equal to 1E6. It has a different setting than digitGroupingForLess because 
        /// for the Asian langauge, like chinese, the representation of numberis between these go thru different standards.
        /// </summary>
        public QANumberDigitGrouping DigitGroupingForGrater
        {
            get { return digitGroupingForGrater; }
            set { digitGroupingForGrater = value; }
        }

        [Serializable]
        public enum QANumberDecimalDelimiter
        {
            comma, //U+002C
            period, //U+002E
        }

        /// <summary>
        /// Defaults to a period, so 3.14 is the expected form unless the language sets comma.
        /// </summary>
        private QANumberDecimalDelimiter decimalSymbol = QANumberDecimalDelimiter.period;
        /// <summary>
        /// The decimal symbol for the current language.
        /// </summary>
        public QANumberDecimalDelimiter DecimalSymbol
        {
            get { return decimalSymbol; }
            set { decimalSymbol = value; }
        }

        private bool checkForConsistentTerminologyWholeWordsOnly;
        /// <summary>
        /// Indicated if the Checking forConsistent Terminology Whole Words Only is enabled.
        /// </summary>
        public bool CheckForConsistentTerminologyWholeWordsOnly
        {
            get { return checkForConsistentTerminologyWholeWordsOnly; }
            set { checkForConsistentTerminologyWholeWordsOnly = value; }
        }

        private bool checkForConsistentTerminologyCaseSensitive;
        /// <summary>
        /// Indicated if the Checking forConsistent Terminology Case Sensitive is enabled.
        /// </summary>
        public bool CheckForConsistentTerminologyCaseSensitive
        {
            get { return checkForConsistentTerminologyCaseSensitive; }
            set { checkForConsistentTerminologyCaseSensitive = value; }
        }

        private bool checkForCorruptCharacter;
        /// <summary>
        /// Indicated if the Checking for Corrupted Characters is enabled.
        /// </summary>
        public bool CheckForCorruptCharacter
        {
            get { return checkForCorruptCharacter; }
            set { checkForCorruptCharacter = value; }
        }

        /// <summary>
        /// Defaults to the system's default ANSI code page at the moment the instance is created,
        /// so an instance that never sets it depends on the machine.
        /// </summary>
        private int codePage = System.Text.Encoding.Default.CodePage;
        /// <summary>
        /// The code page of the language
        /// </summary>
        public int CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        /// <summary>
        /// Only the language is set; every other setting keeps its field default.
        /// </summary>
        public QALanguageSpecificConfiguration(string lang)
        {
            this.lang = lang;
        }

        /// <summary>
        /// This constructor is required for inner classes internally used in the class. 
        /// These classes are internally used by QALanguageSpecificConfiguration
        /// </summary>
        public QALanguageSpecificConfiguration()
        {
        }

        /// <summary>
        /// A deep copy: the symbol lists are rebuilt from cloned items, so editing the clone never
        /// changes this instance. Any new field must be copied here too, or it will reset to its
        /// default.
        /// </summary>
        public QALanguageSpecificConfiguration Clone()
        {
            QALanguageSpecificConfiguration clone = new QALanguageSpecificConfiguration(this.Lang);

            clone.checkForSpacesAroundSymbol = this.checkForSpacesAroundSymbol;
            clone.spacingOption = new List<QASpaceSymbol>();
            for (int i = 0; i < this.spacingOption.Count; i++)
            {
                clone.spacingOption.Add(this.spacingOption[i].Clone());
            }

            clone.qabOptions = new List<QASymbolsCategorizedQAB>();
            for (int i = 0; i < this.qabOptions.Count; i++)
            {
                clone.qabOptions.Add(this.qabOptions[i].Clone());
            }

            clone.checkForNonStandardNumbering = this.checkForNonStandardNumbering;
 
            clone.digitGroupingForLess = this.digitGroupingForLess;
            clone.digitGroupingForGrater = this.digitGroupingForGrater;
            clone.decimalSymbol = this.decimalSymbol;
            clone.checkForCorruptCharacter = this.checkForCorruptCharacter;
            clone.codePage = this.codePage;
            clone.checkForConsistentTerminologyWholeWordsOnly = this.checkForConsistentTerminologyWholeWordsOnly;
            clone.checkForConsistentTerminologyCaseSensitive = this.checkForConsistentTerminologyCaseSensitive;
            
            return clone;
        }

        /// <summary>
        /// Each flag is independent and nothing here stops both a required and a not-allowed flag
        /// being set for the same side.
        /// </summary>
        [Serializable]
        public class QASpaceSymbol
        {
            private char symbol;
            public char Symbol
            {
                get { return symbol; }
                set { symbol = value; }
            }
            private bool requiredBefore;
            public bool RequiredBefore
            {
                get { return requiredBefore; }
                set { requiredBefore = value; }
            }
            private bool requiredAfter;
            public bool RequiredAfter
            {
                get { return requiredAfter; }
                set { requiredAfter = value; }
            }
            private bool notAllowedBefore;
            public bool NotAllowedBefore
            {
                get { return notAllowedBefore; }
                set { notAllowedBefore = value; }
            }
            private bool notAllowedAfter;
            public bool NotAllowedAfter
            {
                get { return notAllowedAfter; }
                set { notAllowedAfter = value; }
            }

            /// <summary>
            /// All five fields are copied; a field added later must be added here as well.
            /// </summary>
            public QASpaceSymbol Clone()
            {
                QASpaceSymbol clone = new QASpaceSymbol();
                clone.NotAllowedAfter = this.NotAllowedAfter;
                clone.NotAllowedBefore = this.NotAllowedBefore;
                clone.RequiredAfter = this.RequiredAfter;
                clone.RequiredBefore = this.RequiredBefore;
                clone.Symbol = this.Symbol;

                return clone;
            }
        }

        /// <summary>
        /// Class that fallow the schema QASymbolsCategorizedQAB from the specifier-global.xsd
        /// </summary>
        [Serializable]
        public class QASymbolsCategorizedQAB
        {
            private char symbol;
            public char Symbol
            {
                get { return symbol; }
                set { symbol = value; }
            }

            private bool isLeftBracket;
            /// <summary>
            /// Indicated if the symbol is a left bracket, so it needs to be matching by a Right bracket.
            /// </summary>
            public bool IsLeftBracket
            {
                get { return isLeftBracket; }
                set { isLeftBracket = value; }
            }

            private bool isRightBracket;
            /// <summary>
            /// Indicated if the symbol is a right bracket, so it needs to be matching by a Left bracket.
            /// </summary>
            public bool IsRightBracket
            {
                get { return isRightBracket; }
                set { isRightBracket = value; }
            }

            private bool isLeftQuotationMark;
            /// <summary>
            /// Indicated if the symbol is a Left Quotation mark, so it needs to be matching by a Right Quotation mark.
            /// </summary>
            public bool IsLeftQuotationMark
            {
                get { return isLeftQuotationMark; }
                set { isLeftQuotationMark = value; }
            }

            private bool isRightQuotationMark;
            /// <summary>
            /// Indicated if the symbol is a Right Quotation mark, so it needs to be matching by a Left Quotation mark.
            /// </summary>
            public bool IsRightQuotationMark
            {
                get { return isRightQuotationMark; }
                set { isRightQuotationMark = value; }
            }

            private bool isApostrophe;
            /// <summary>
            /// Indicated if the symbol is a Apostrophe, so it needs to be matching by a Apostrophe.
            /// </summary>
            public bool IsApostrophe
            {
                get { return isApostrophe; }
                set { isApostrophe = value; }
            }

            /// <summary>
            /// Copies the symbol and all five category flags.
            /// </summary>
            public QASymbolsCategorizedQAB Clone()
            {
                QASymbolsCategorizedQAB clone = new QASymbolsCategorizedQAB();
                clone.IsApostrophe = this.IsApostrophe;
                clone.IsLeftBracket = this.IsLeftBracket;
                clone.IsLeftQuotationMark = this.IsLeftQuotationMark;
                clone.IsRightBracket = this.IsRightBracket;
                clone.IsRightQuotationMark = this.IsRightQuotationMark;
                clone.Symbol = this.Symbol;

                return clone;
            }
        }
    }
}
