using System;
using System.Globalization;
using Regex = System.Text.RegularExpressions.Regex;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// The helper class to determine if an array was found and if so of what type it is.
    /// </summary>
    public class PHPArrayMatcHelper
    {
        /// <summary>
        /// Reset to None at the start of every ArrayFound call; it holds Round or Square only while
        /// the latest call returned true.
        /// </summary>
        private bracketType BracketType;

        /// <summary>
        /// Throws when the latest ArrayFound call found no array, so check its result before
        /// reading this.
        /// </summary>
        public bool IsRoundBracketArray
        {
            get
            {
                switch (BracketType)
                {
                    case bracketType.Round:
                        return true;

                    case bracketType.Square:
                        return false;

                    default:
                        throw new Exception("No array found!");
                }
            }
        }

        /// <summary>
        /// Opening bracket of the detected array, for example '(' after "array (" and '[' after "=
        /// [" or "return [".
        /// </summary>
        public char ArrayBracketCharValue
        {
            get
            {
                switch (BracketType)
                {
                    case bracketType.Round:
                        return '(';

                    case bracketType.Square:
                        return '[';

                    default:
                        throw new Exception("No array found!");
                }
            }
        }


        private string scriptText = string.Empty;

        public PHPArrayMatcHelper(string scriptText)
        {
            this.scriptText = scriptText;
        }

        /// <summary>
        /// Checks if the current index starts an array definition.
        /// </summary>
        /// <param name="index">The current character index to be checked.</param>
        /// <returns></returns>
        public bool ArrayFound(int index)
        {
            // Cleared first so a failed check never leaves the bracket style from an earlier
            // match.
            BracketType = bracketType.None;

            //Note: we don't bother checking that we actually have a variable assignment here, because
            //      if a return ... [] found the function below will fail
            if (scriptText[index] == '=')
            {
                //Cut the '=' sign
                index++;

                //Check for key value pair sign '=>'
                if (index < scriptText.Length && scriptText[index].Equals('>'))
                {
                    // Skipping '>' lets a nested "=> [" entry be recognised the same way as an "=
                    // [" assignment.
                    index++;
                }
                
                //Return if new index was found with opening square bracket
                index = passAllPossibleSpaces(index);
                // Only a square bracket counts after '=' or '=>'; "= array(" is found instead when
                // the scan reaches the word itself.
                return checkIfArrayWasFound(index, '[', bracketType.Square);
            }
            else if (index + 4 < scriptText.Length && scriptText.Substring(index, 5).ToLower(CultureInfo.InvariantCulture).Equals("array")
                && (index == 0 || !(char.IsLetterOrDigit(scriptText[index - 1]) || scriptText[index - 1] == '_')))
            {
                // The keyword match ignores case, so "Array" and "ARRAY" are accepted; whitespace
                // may sit between the word and the bracket.
                index += 5;
                index = passAllPossibleSpaces(index);

                //Return if new index was found with opening bracket
                return checkIfArrayWasFound(index, '(', bracketType.Round);
            }
            else if (index + 5 < scriptText.Length && scriptText.Substring(index, 6).ToLower(CultureInfo.InvariantCulture).Equals("return"))
            {
                index += 6;
                index = passAllPossibleSpaces(index);

                //Return if new index was found with opening square bracket
                return checkIfArrayWasFound(index, '[', bracketType.Square);
            }

            // Any other character, or a keyword without its bracket, is not an array start.
            return false;
        }

        private int passAllPossibleSpaces(int index)
        {
            // Stops at the end of the text, so the index returned may equal the text length.
            while (index < scriptText.Length && Regex.Match(scriptText[index].ToString(), @"\s").Success)
            {
                index++;
            }

            return index;
        }

        private bool checkIfArrayWasFound(int index, char arrayParanthesisType, bracketType bracketType)
        {
            // An index at or past the end of the text counts as no array rather than throwing.
            if (index < scriptText.Length && scriptText[index] == arrayParanthesisType)
            {
                BracketType = bracketType;
                return true;
            }

            return false;
        }
    }
}
