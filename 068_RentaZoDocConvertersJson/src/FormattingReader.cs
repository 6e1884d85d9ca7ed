/*
 * Reads a run of characters from a JsonStreamReader in one of two modes chosen by the factory
 * methods: up to the first breaking character, or for as long as characters are whitespace or in
 * an allowed set. Each character is peeked before it is consumed, so the character that stops the
 * loop stays in the stream for the caller.
 */
using System.Text;
using System;
using System.Linq;


namespace RentaZo.DocConverters.Json
{
    internal class FormattingReader
    {
        string breakingCharacters;
        string allowedCharacters;

        internal static FormattingReader CreateReaderUntilBreakingCharacters(string breakingCharacters)
        {
            return new FormattingReader(breakingCharacters, "");
        }

        internal static FormattingReader CreateReaderUntilNonWsChar(string allowedCharacters)
        {
            return new FormattingReader(null, allowedCharacters);
        }

        FormattingReader(string breakingCharacters, string allowedCharacters)
        {
            this.breakingCharacters = breakingCharacters;
            this.allowedCharacters = allowedCharacters;
        }

        internal string ReadFromStream(JsonStreamReader jsonReader)
        {
            var ret = new StringBuilder();
            var ch = (char)jsonReader.Peek();

            // A null breakingCharacters selects the whitespace mode, which is what the second
            // factory passes.
            if (this.breakingCharacters != null)
            {
                // EndOfStream is tested before the peeked character is used, so a peek made at the
                // end of input is never appended.
                while (!jsonReader.EndOfStream && !this.breakingCharacters.Contains(ch))
                {
                    var temp = (char)jsonReader.Read();
                    ret.Append(temp);
                    ch = (char)jsonReader.Peek();
                }
            }
            else
            {
                // Whitespace is always accepted here; allowedCharacters only adds characters
                // beyond it, and the second factory's caller supplies that set.
                while (!jsonReader.EndOfStream && (Char.IsWhiteSpace(ch) || this.allowedCharacters.Contains(ch)))
                {
                    var temp = (char)jsonReader.Read();
                    ret.Append(temp);
                    ch = (char)jsonReader.Peek();
                }
            }
            return ret.ToString();
        }

    }
}
