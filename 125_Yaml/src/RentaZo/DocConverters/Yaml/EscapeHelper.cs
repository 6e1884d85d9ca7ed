using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Yaml
{
    /// <summary>
    /// Apart from the optional code page detector, instances hold only lookup tables that no method
    /// modifies, so one instance can serve many values.
    /// </summary>
    public class EscapeHelper
    {
        #region Private members
        /// <summary>
        /// Null unless the codePage constructor ran. escapeCharacter dereferences it whenever
        /// needsEscaping is true and the quote is not single, so escaping for double-quoted or
        /// plain output requires that constructor.
        /// </summary>
        private CodePageDetector cpDetector;
        /// <summary>
        /// These characters follow a backslash literally: on decode "\\" followed by '"' yields
        /// '"', and on encode both get a backslash prefix.
        /// </summary>
        private List<char> yamlEscapedCharacters = new List<char>() { '"', '\\' };
        /// <summary>
        /// These letters after a backslash are resolved by table lookup. Each has a key in
        /// yamlEscapedSequenceToInlineTag, so the lookup in convertEscapedSequenceIntoItag finds a
        /// match. 'x', 'u' and 'U' are handled separately as hex escapes.
        /// </summary>
        private List<char> yamlEscapedSequences = new List<char>() { '0', 'a', 'b', 'e', 'f', 'L', 'n', 'N', 'P', 'r', 't', 'v', '_', ' ' };
        /// <summary>
        /// Maps backslash escape text to the decoded character stored in an mq:ch tag. The
        /// four-character key for an escaped CR followed by an escaped LF lets that pair become one
        /// tag.
        /// </summary>
        private Dictionary<string, string> yamlEscapedSequenceToInlineTag = new Dictionary<string, string>()
        {
            {"\\0",   "\0"},
            {"\\a",   "\u0007"},
            {"\\b",   "\b"},
            {"\\f",   "\f"},
            {"\\n",   "\n"},
            {"\\r",   "\r"},
            {"\\t",   "\t"},
            {"\\v",   "\v"},
            {"\\r\\n",   "\r\n"},
            {"\\_",   "\u00A0"},
            {"\\ ",   " "},
            {"\\e",   "\u001B"},
            {"\\L",   "\u2028"},
            {"\\N",   "\u0085"},
            {"\\P",   "\u2029"}
        };
        /// <summary>
        /// Reverse of the decoding table, applied to mq:ch tag values when writing double-quoted
        /// text. It also covers non-breaking space and plain space.
        /// </summary>
        private Dictionary<string, string> yamlInlineTagToEscapedSequence = new Dictionary<string, string>()
        {
            {"\0",   "\\0" },
            {"\u0007",   "\\a" },
            {"\b",   "\\b" },
            {"\f",   "\\f" },
            {"\n",   "\\n" },
            {"\r",   "\\r" },
            {"\t",   "\\t" },
            {"\v",   "\\v" },
            {"\r\n",   "\\r\\n" },
            {"\u00A0",   "\\_" },
            {" ",   "\\ " },
            {"\u001B",   "\\e" },
            {"\u2028",   "\\L" },
            {"\u0085",   "\\N" },
            {"\u2029",   "\\P" }
        };
        /// <summary>
        /// Applied to plain characters rather than tags. It leaves out non-breaking space and
        /// space, so ordinary spaces are written unescaped.
        /// </summary>
        private Dictionary<string, string> yamlStringToEscapedSequence = new Dictionary<string, string>()
        {
            {"\0",   "\\0" },
            {"\u0007",   "\\a" },
            {"\b",   "\\b" },
            {"\f",   "\\f" },
            {"\n",   "\\n" },
            {"\r",   "\\r" },
            {"\t",   "\\t" },
            {"\v",   "\\v" },
            {"\r\n",   "\\r\\n" },
            {"\u001B",   "\\e" },
            {"\u2028",   "\\L" },
            {"\u0085",   "\\N" },
            {"\u2029",   "\\P" }
        };
        /// <summary>
        /// Each raw occurrence of these characters ends the current string run and becomes an mq:ch
        /// tag instead of string content.
        /// </summary>
        private List<char> delimiterChars = new List<char>() { '\n', '\t', '\r' }; //there can be other delimeter chars too, see spec.
        private List<int> controlCharAscii = new List<int>() { 0x00, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0X0C, 0X0D, 0X1B, 0x85, 0xA0, 0x2028, 0x2029};

        #endregion

        #region Ctor

        public EscapeHelper() { }

        public EscapeHelper(int codePage)
        {
            cpDetector = CodePageDetector.GetDetector(codePage);
        }

        #endregion

        #region Unescape

        /// <summary>
        /// Splits text at raw \n, \t and \r, appending the text between them as strings and each
        /// delimiter as a tag. For example, "a\r\nb" gives "a", one tag with value "\r\n", then
        /// "b", because the \n is recognized as already handled. Text without delimiters is
        /// appended whole.
        /// </summary>
        public SectionText UnescapeTextFromDelimiters(string text)
        {
            SectionText sectionText = new SectionText();
            if(delimiterChars.Any(ch => text.Contains(ch)))
            {
                StringBuilder mystring = new StringBuilder();
                for (int i = 0; i < text.Length; i++)
                {
                    if (delimiterChars.Contains(text[i]))
                    {
                        // The pending run is flushed before the tag so the output keeps the source
                        // order.
                        sectionText.AppendString(mystring.ToString());
                        mystring.Clear();
                        convertEscapedDelimiterToInlineTag(text, i, sectionText);
                    }
                    else
                    {
                        mystring.Append(text[i]);
                    }
                }
                sectionText.AppendString(mystring.ToString());
            }
            else
            {
                sectionText.AppendString(text);
            }

            return sectionText;
        }

        /// <summary>
        /// Single-quoted text only turns '' into ' and keeps any backslashes. Double-quoted and
        /// plain text go through backslash decoding. Helpers leave the index on an escape's last
        /// character, so the for loop's own increment lands on the next unread character.
        /// </summary>
        public SectionText UnescapeText(string text, QuoteType quote)
        {
            SectionText sectionText = new SectionText();

            if(quote == QuoteType.SingleQuote)
            {
                sectionText = UnescapeTextFromDelimiters(text.Replace("''", "'"));
            }
            else
            {
                //if there is an escaped immage inside the value or we want to escape something
                if (text.Contains('\\') || delimiterChars.Any(ch => text.Contains(ch)))
                {
                    StringBuilder mystring = new StringBuilder();
                    for (int i = 0; i < text.Length; i++)
                    {
                        //if character is not a backslash (this is no part of a multi character sequence, it is checked first in iteration)
                        if (text[i] != '\\')
                        {
                            if (delimiterChars.Contains(text[i]))
                            {
                                sectionText.AppendString(mystring.ToString());
                                mystring.Clear();
                                convertEscapedDelimiterToInlineTag(text, i, sectionText);
                            }
                            else
                            {
                                mystring.Append(text[i]);
                            }
                        }
                        else
                        {
                            //this should not happen, unescaped backslash in string
                            if (i + 1 == text.Length)
                            {
                                // A backslash as the last character has nothing to escape, so the
                                // text is rejected rather than read past its end.
                                throw new Exception("Unescaped backslash in text, yaml file is invalid!");
                            }

                            sectionText.AppendString(mystring.ToString());
                            mystring.Clear();
                            //if the sequence next to backslash is an escape character
                            if (yamlEscapedCharacters.Any(s => text[i + 1] == s))
                            {
                                sectionText.AppendString(text[i + 1].ToString());
                                i++;
                            }
                            else
                            {
                                unescapeEscapedSequence(text, ref i, sectionText);
                            }
                        }
                    }

                    sectionText.AppendString(mystring.ToString());
                }
                //if there are no escaped characters we just write out to document
                else
                {
                    sectionText.AppendString(text);
                }
            }

            return sectionText;
        }

        private void unescapeEscapedSequence(string value, ref int index, SectionText text)
        {
            if (value[index + 1] == 'x')
            {
                getCharacterFromUnicodeValue(value, ref index, 3, text);
            }
            else if (value[index + 1] == 'u')
            {
                getCharacterFromUnicodeValue(value, ref index, 5, text);
            }
            else if (value[index + 1] == 'U')
            {
                getCharacterFromUnicodeValue(value, ref index, 9, text);
            }
            //standard escaped sequence
            else if (yamlEscapedSequences.Contains(value[index + 1]))
            {
                convertEscapedSequenceIntoItag(value, ref index, text);
            }
            //unknown escaped sequence
            else
            {
                throw new Exception("Unknown escaped sequence found: " + value[index].ToString() + value[index + 1].ToString() + ", yaml file is invalid!");
            }
        }

        /// <summary>
        /// Reads the hex digits at index+2 through index+charNumber and leaves index on the last
        /// one. For example, "\x41" at index 0 with charNumber 3 reads "41" = 65, appends "A" and
        /// sets index to 3. The length check guarantees the final digit exists. Non-hex digits make
        /// Convert.ToInt32 throw, and values above 0x10FFFF make char.ConvertFromUtf32 throw.
        /// </summary>
        private void getCharacterFromUnicodeValue(string value, ref int index, int charNumber, SectionText text)
        {
            if (index + charNumber < value.Length)
            {
                string temp = string.Empty;
                for (int i = index + 2; i <= index + charNumber; i++)
                {
                    temp += value[i].ToString();
                }

                int result = Convert.ToInt32(temp, 16);
                if (controlCharAscii.Contains(result))
                {
                    SectionTag iTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                    iTag.Attributes.Add(new SectionAttribute("val", char.ToString((char)result)));
                    text.AppendITag(iTag);
                }
                else
                {
                    // \U values above 0xFFFF produce a surrogate pair.
                    text.AppendString(result > 0xFFFF ? char.ConvertFromUtf32(result) : char.ToString((char)result));
                }
                index += charNumber;
            }
            else
            {
                throw new Exception("Wrong unicode character escape sequence, yaml file is invalid!");
            }
        }

        /// <summary>
        /// Emits one tag per delimiter; a lone \r gives "\r". A \n right after \r is skipped
        /// because the \r already produced a "\r\n" tag. index is not changed here, so the caller
        /// still visits that \n, and this check is what prevents a second tag.
        /// </summary>
        private void convertEscapedDelimiterToInlineTag(string value, int index, SectionText text)
        {
            bool isAlreadyHandled = index != 0 && value[index] == '\n' && value[index - 1] == '\r';

            if ((index == 0 || (index != 0 && !isAlreadyHandled)))
            {
                SectionTag iTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");

                if (value[index] == '\r')
                {
                    iTag.Attributes.Add(new SectionAttribute("val", (index + 1 < value.Length && value[index + 1] == '\n') ? "\r\n" : "\r"));
                }
                else
                {
                    iTag.Attributes.Add(new SectionAttribute("val", value[index].ToString()));
                }
                text.AppendITag(iTag);
            }
        }

        /// <summary>
        /// Decodes a named escape into a tag value and leaves index on the escape's last character.
        /// For \r, it checks for a following \n escape: "\\r\\n" at index 0 gives "\r\n" with index
        /// 3, while "\\r" alone gives "\r" with index 1.
        /// </summary>
        private void convertEscapedSequenceIntoItag(string value, ref int index, SectionText text)
        {
            SectionTag iTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
            string decodedChar = string.Empty;

            if(value[index + 1] != 'r')
            {
                decodedChar = yamlEscapedSequenceToInlineTag[value[index].ToString() + value[index + 1].ToString()];
                index += 1;
            }
            //escaped sequence \r\n
            else
            {
                if(index + 3 < value.Length)
                {
                    if(value[index + 2] == '\\' && value[index + 3] == 'n')
                    {
                        decodedChar = yamlEscapedSequenceToInlineTag[value[index].ToString() + value[index + 1].ToString() + value[index + 2].ToString() + value[index + 3].ToString()];
                        index += 3;
                    }
                    else
                    {
                        decodedChar = yamlEscapedSequenceToInlineTag[value[index].ToString() + value[index + 1].ToString()];
                        index += 1;
                    }
                }
                else
                {
                    decodedChar = yamlEscapedSequenceToInlineTag[value[index].ToString() + value[index + 1].ToString()];
                    index += 1;
                }
            }

            iTag.Attributes.Add(new SectionAttribute("val", decodedChar));
            text.AppendITag(iTag);
        }

        #endregion

        #region Escape
        /// <summary>
        /// Plain characters go to escapeCharacter. Empty mq:ch tags go through escapeInlineTag
        /// using their first attribute's value. Any other tag yields an empty string.
        /// </summary>
        public string Escape(SectionChar sch, QuoteType quote = QuoteType.None, bool needsEscaping = false)
        {
            StringBuilder sb = new StringBuilder();

            if(sch.ITag == null)
            {
                sb.Append(escapeCharacter(sch.Char.Value, quote, needsEscaping));
            }
            else
            {
                var iTagType = sch.ITag.TagType.ToString();
                if(iTagType == "Empty" && sch.ITag.Name == "mq:ch")
                {
                    sb.Append(escapeInlineTag(sch.ITag.Attributes[0].Value, quote));
                }
            }

            return sb.ToString();
        }

        private string escapeCharacter(char ch, QuoteType quote, bool needsEscaping)
        {
            if (needsEscaping)
            {
                if(quote == QuoteType.SingleQuote)
                {
                    return ch != '\'' ? ch.ToString() : "''";
                }
                else
                {
                    if (cpDetector.isThisCharPartOfTheEncoding((int)ch))
                    {
                        if (yamlEscapedCharacters.Contains(ch))
                        {
                            switch (ch)
                            {
                                case '\\':
                                    return "\\" + ch;
                                case '"':
                                    return "\\" + ch;
                                default:
                                    throw new Exception("The following character is not handled in the escape process: " + ch.ToString() + "!");
                            }
                        }
                        else
                        {
                            return (yamlStringToEscapedSequence.ContainsKey(ch.ToString())) ?
                                yamlStringToEscapedSequence[ch.ToString()] : ch.ToString();
                        }
                    }
                    else
                    {
                        return "\\u" + ((int)ch).ToString("X4");
                    }
                }
            }
            else
            {
                return ch.ToString();
            }
        }

        /// <summary>
        /// Double-quoted output replaces any value found in yamlInlineTagToEscapedSequence; for
        /// example, a "\r\n" tag becomes "\\r\\n", which decodes back to one tag. Plain output
        /// escapes only "\n". Single-quoted output and unmapped values are written unchanged.
        /// </summary>
        private string escapeInlineTag(string value, QuoteType quote)
        {
            return (quote == QuoteType.DoubleQuote && yamlInlineTagToEscapedSequence.ContainsKey(value))
                ? yamlInlineTagToEscapedSequence[value] :
                (quote == QuoteType.None && value == "\n") ? yamlInlineTagToEscapedSequence[value] : value;
        }

        #endregion
    }
}
