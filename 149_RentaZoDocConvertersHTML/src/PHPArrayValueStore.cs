/*
 * Gathers the characters of one array element into three buffers (text before a quote, the quoted
 * value, and text after it), tracking quote state as characters arrive. Array detection is handed
 * to a PHPArrayMatcHelper built over the same text, which backs the bracket properties.
 * AddStoreValuesToStringBuilders flushes the buffers into caller builders and then clears them for
 * the next element.
 */
using System.Text;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// Helper class used to detect if an array was found.
    /// </summary>
    public class PHPArrayValueStore
    {
        #region —— Member Variables ——

        /// <summary>
        /// beforeQuote also receives the opening and closing quote characters from ProcessQuote, so
        /// the quotes stay with the code text while only the characters between them go to
        /// quotedValue.
        /// </summary>
        StringBuilder beforeQuote = new StringBuilder();
        StringBuilder afterQuote = new StringBuilder();
        StringBuilder quotedValue = new StringBuilder();

        /// <summary>
        /// quotedValueFound stays true after the closing quote, so later characters go to
        /// afterQuote; only AddStoreValuesToStringBuilders resets it.
        /// </summary>
        bool quotedValueFound = false;
        bool singleQuote = false;

        public bool BetweenQuotes, ClosingBracketFound, KeyValuePairOperatorFound;
        public bool IsRoundBracketArray
        {
            // Throws unless the most recent ArrayFound call returned true, because the helper
            // resets its bracket type to None at the start of each check.
            get
            {
                return arrayMatchHelper.IsRoundBracketArray;
            }
        }
        public char ArrayBracketCharValue
        {
            get
            {
                return arrayMatchHelper.ArrayBracketCharValue;
            }
        }
        #endregion

        private PHPArrayMatcHelper arrayMatchHelper;
        private string mmqPhpCodeStart;
        private string mmqPhpCodeEnd;
        private string mmqPhpTextStart;
        private string mmqPhpTextEnd;

        public PHPArrayValueStore(string arrayString, string mmqPhpCodeStart, string mmqPhpCodeEnd, string mmqPhpTextStart, string mmqPhpTextEnd)
        {
            arrayMatchHelper = new PHPArrayMatcHelper(arrayString);
            this.mmqPhpCodeStart = mmqPhpCodeStart;
            this.mmqPhpCodeEnd = mmqPhpCodeEnd;
            this.mmqPhpTextStart = mmqPhpTextStart;
            this.mmqPhpTextEnd = mmqPhpTextEnd;
        }

        public bool ArrayFound(int index)
        {
            return arrayMatchHelper.ArrayFound(index);
        }

        /// <summary>
        /// Clears only beforeQuote; quotedValue, afterQuote and the quote flags keep their state.
        /// </summary>
        public void AddBeforeQuoteToStringBuilderAndResetIt(StringBuilder sb)
        {
            sb.Append(beforeQuote);
            beforeQuote.Length = 0;
        }

        public void ProcessQuote(char quote)
        {
            //Processing starts
            if (!BetweenQuotes)
            {
                beforeQuote.Append(quote);
                BetweenQuotes = true;
                // Any character other than a double quote puts the store in single-quote mode.
                singleQuote = (quote == '"') ? false : true;
                quotedValueFound = true;
                return;
            }

            //Closing the quoted string
            if ((singleQuote && quote == '\'') || (!singleQuote && quote == '\"'))
            {
                BetweenQuotes = false;
                beforeQuote.Append(quote);
                return;
            }

            //Add char to quotedValue
            quotedValue.Append(quote);
        }

        public bool IsQuotePartOfValue(char quote)
        {
            // True only while inside a quoted string and only for a quote character that does not
            // close it.
            return BetweenQuotes && ((singleQuote && quote != '\'') || (!singleQuote && quote != '\"'));
        }

        public void AddCharacterToStore(char charToAdd)
        {
            if (BetweenQuotes)
            {
                quotedValue.Append(charToAdd);
                return;
            }

            if (quotedValueFound)
            {
                afterQuote.Append(charToAdd);
                return;
            }

            beforeQuote.Append(charToAdd);
        }

        private void addStoreValuesToStringBuilder(StringBuilder phpCode)
        {
            if (quotedValueFound)
            {
                phpCode.Append(beforeQuote).Append(quotedValue).Append(afterQuote);
                return;
            }

            phpCode.Append(beforeQuote);
        }

        public void AddStoreValuesToStringBuilders(StringBuilder phpCode, StringBuilder convertedValue)
        {
            //If there was no array lookup, just append all store chars to variable
            if (!KeyValuePairOperatorFound)
            {
                addStoreValuesToStringBuilder(phpCode);
            }
            //Key Value Pair Operator Found - in other words found array lookup
            else
            {
                if (quotedValueFound)
                {
                    phpCode.Append(beforeQuote);
                    // The code gathered so far, plus beforeQuote, is wrapped in the code markers
                    // and phpCode is cleared. The quoted value is then wrapped in the text
                    // markers, and afterQuote becomes the start of the next code segment.
                    convertedValue.Append(mmqPhpCodeStart + phpCode + mmqPhpCodeEnd);
                    phpCode.Length = 0;
                    convertedValue.Append(mmqPhpTextStart + quotedValue + mmqPhpTextEnd);
                    phpCode.Append(afterQuote);
                }
                else
                {
                    phpCode.Append(beforeQuote);
                }
            }

            // Clearing the flag sends the next element's first characters to beforeQuote again.
            quotedValueFound = false;
            resetStoreValues();
        }

        private void resetStoreValues()
        {
            this.beforeQuote.Length = 0;
            this.quotedValue.Length = 0;
            this.afterQuote.Length = 0;
        }
    }
}
