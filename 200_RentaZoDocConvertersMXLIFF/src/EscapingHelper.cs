/*
 * Converts inline tag markers between a backslash-escaped form and a plain form: Unescape turns
 * \{1\} into {1}, and Escape turns {1} into \{1\}. Both walk the text one character at a time.
 * Ordinary characters go straight to the output, while a possible marker is held in a buffer that
 * starts at '{' or '<', optionally after a backslash. On a closing '}' or '>' the buffer goes to
 * the matching Convert method. That method rewrites it only if its inner text is all digits,
 * exactly "j" between braces, or, for the <…} and {…> shapes, a formatting code that
 * CheckIfFormattingIsValid accepts; otherwise the buffer is copied unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.MXLIFF
{
    public class EscapingHelper
    {
        public static string Unescape(string text)
        {
            // Without a backslash nothing can be escaped, so the text is returned as it is.
            if (!text.Contains("\\"))
            {
                return text;
            }

            // These are the characters a backslash can escape; the '\\' case below uses this list
            // to decide whether a backslash starts a candidate.
            List<char> specialChars = new List<char>{ '{', '}', '<', '>' };

            // resultString collects finished output, while bufferedString holds a candidate marker
            // from its opener until a closing '}' or '>' decides whether it is rewritten or copied
            // as written.
            string resultString = string.Empty;
            string bufferedString = string.Empty;

            for (int i = 0; i < text.Length; i++)
            {
                char currentChar = text.ElementAt(i);

                switch (currentChar)
                {
                    case '{':
                        // A lone buffered backslash is the escape for this brace, so the two form
                        // the start "\{" together.
                        if (bufferedString != "" && bufferedString.Length == 1 && bufferedString.First() == '\\')
                        {
                            bufferedString += currentChar.ToString();
                        }
                        else if (bufferedString != "" && bufferedString.Length > 1 && bufferedString.Last() == '\\')
                        {
                            // A longer buffer ending in a backslash means the earlier candidate is
                            // abandoned: everything before that backslash is flushed, and the
                            // backslash moves onto the new candidate "\{".
                            resultString += bufferedString.Substring(0, bufferedString.Length - 1);
                            bufferedString = "\\" + currentChar.ToString();
                        }
                        else
                        {
                            // Any other earlier candidate is abandoned and copied out as written,
                            // and a new one starts at this brace.
                            resultString += bufferedString;
                            bufferedString = currentChar.ToString();
                        }
                        break;
                    case '}':
                        bufferedString += currentChar.ToString();

                        // A '}' closes both the {…} and <…} shapes, and the buffer's start picks
                        // the shape. The {…} shape is never checked as formatting, so only digits
                        // or "j" qualify there.
                        if (bufferedString.StartsWith("\\{") || bufferedString.StartsWith("{"))
                        {
                            string convertedString = ConvertEscapedTextToUnescapedText(bufferedString, "{", "}", shouldCheck: false);
                            resultString += convertedString;
                        }
                        else if (bufferedString.StartsWith("\\<") || bufferedString.StartsWith("<"))
                        {
                            string convertedString = ConvertEscapedTextToUnescapedText(bufferedString, "<", "}", shouldCheck: true);
                            resultString += convertedString;
                        }
                        else
                        {
                            // Anything else, such as a "\}" with no opener before it, is copied as
                            // written.
                            resultString += bufferedString;
                        }

                        // The buffer is cleared whatever the outcome, so a marker never extends
                        // past its first closing character.
                        bufferedString = string.Empty;
                        break;
                    case '>':
                        bufferedString += currentChar.ToString();

                        // A '>' closes only the {…> shape. A buffer starting with '<' and ending
                        // in '>' is copied unchanged.
                        if (bufferedString.StartsWith("\\{") || bufferedString.StartsWith("{"))
                        {
                            string convertedString = ConvertEscapedTextToUnescapedText(bufferedString, "{", ">", shouldCheck: true);
                            resultString += convertedString;
                        }
                        else
                        {
                            resultString += bufferedString;
                        }

                        bufferedString = string.Empty;
                        break;
                    case '<':
                        // A '<' abandons the current candidate and starts a new one. The
                        // exceptions are that a lone buffered backslash joins it as "\<", and a
                        // trailing backslash of a longer buffer is moved onto the new candidate.
                        if (bufferedString != "")
                        {
                            if (bufferedString.Contains("<") || bufferedString.Contains("}"))
                            {
                                if (bufferedString.Last() == '\\')
                                {
                                    resultString += bufferedString.Substring(0, bufferedString.Length - 1);
                                    bufferedString = "\\" + currentChar.ToString();
                                }
                                else
                                {
                                    resultString += bufferedString;
                                    bufferedString = currentChar.ToString();
                                }
                            }
                            else if (bufferedString.Length == 1 && bufferedString.First() == '\\')
                            {
                                bufferedString += currentChar.ToString();
                            }
                            else if (bufferedString.Last() == '\\')
                            {
                                resultString += bufferedString.Substring(0, bufferedString.Length - 1);
                                bufferedString = "\\" + currentChar.ToString();
                            }
                            else
                            {
                                resultString += bufferedString;
                                bufferedString = currentChar.ToString();
                            }
                        }
                        else
                        {
                            bufferedString += currentChar.ToString();
                        }
                        break;
                    case '\\':
                        // A backslash is buffered when it escapes a special character or when a
                        // candidate is already open, so the backslash in the closing "\}" of \{1\}
                        // stays with its marker. Otherwise it is plain output.
                        if ((i < text.Length - 1 && specialChars.Contains(text.ElementAt(i + 1))) || bufferedString != "")
                        {
                            bufferedString += currentChar.ToString();
                        }
                        else
                        {
                            resultString += currentChar.ToString();
                        }
                        break;
                    default:
                        // Inside an open candidate, every ordinary character becomes part of the
                        // marker text.
                        if (bufferedString != "")
                        {
                            bufferedString += currentChar.ToString();
                        }
                        else
                        {
                            resultString += currentChar.ToString();
                        }
                        break;
                }
            }

            // An opener that is never closed, such as a trailing "\{12", is copied out unchanged.
            if (bufferedString != "")
            {
                resultString += bufferedString;
            }

            return resultString;
        }

        /// <summary>
        /// Turns a buffer such as \{1\} into {1}. It cuts from the first opener to the first
        /// closer, drops the opener, and then drops the closer, together with its escaping
        /// backslash when there is one. Trace for \&lt;b\} with '&lt;' and '}': the cut gives
        /// &lt;b\}, dropping the opener gives b\}, and dropping \} leaves b. Because b is a valid
        /// formatting code, the result is &lt;b}. A buffer whose inner text fails the checks is
        /// returned unchanged, backslashes included.
        /// </summary>
        public static string ConvertEscapedTextToUnescapedText(string text, string startingSpecialChar, string endingSpecialChar, bool shouldCheck)
        {
            string resultedString = text.Substring(text.IndexOf(startingSpecialChar), text.IndexOf(endingSpecialChar) - text.IndexOf(startingSpecialChar) + 1);

            resultedString = resultedString.Substring(1);
            // The length guard keeps at least one character. For \{\} the middle is only \}, so
            // just the closer is removed, and the backslash left over is stripped for the checks
            // below.
            if (text.EndsWith("\\" + endingSpecialChar) && resultedString.Length > 2)
            {
                resultedString = resultedString.Substring(0, resultedString.Length - 2);
            }
            else
            {
                resultedString = resultedString.Substring(0, resultedString.Length - 1);
            }

            // Trailing backslashes are ignored only for the checks; the returned marker still uses
            // resultedString.
            string tempString = resultedString;
            while (tempString.EndsWith("\\"))
            {
                tempString = tempString.Substring(0, tempString.Length - 1);
            }

            // An empty marker body, as in \{\}, is not a tag and stays as written.
            if (tempString == "")
            {
                return text;
            }

            // The single letter j between braces is accepted as a marker even though it is not a
            // number.
            if (tempString == "j" && startingSpecialChar == "{" && endingSpecialChar == "}")
            {
                return startingSpecialChar + resultedString + endingSpecialChar;
            }

            // Digits qualify for every shape. Formatting letters qualify only when shouldCheck is
            // true, which the callers pass for the <…} and {…> shapes.
            if (tempString.All(char.IsDigit) || (shouldCheck && CheckIfFormattingIsValid(tempString)))
            {
                //Tag
                return startingSpecialChar + resultedString + endingSpecialChar;
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Accepts a string made only of the codes i, b, u, ^ and _, with each code at most once
        /// and never both ^ and _. For example, "bi" and "u^" pass, while "bb", "bx" and "^_" fail.
        /// An empty string also passes, but both callers reject an empty body before calling.
        /// </summary>
        public static bool CheckIfFormattingIsValid(string formatting)
        {
            for (int i = 0; i < formatting.Length; i++)
            {
                switch (formatting[i])
                {
                    case 'i':
                    case 'b':
                    case 'u':
                    case '^':
                    case '_':
                        continue;
                    default:
                        return false;
                }
            }

            if (formatting.ToList().Distinct().Count() != formatting.Length)
            {
                // Check if duplicate characters exist
                return false;
            }

            if (formatting.Contains("^") && formatting.Contains("_"))
            {
                // Must validate so that we don't have both of them at the same time
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reverses Unescape with the same buffering. It returns the input unchanged when the input
        /// is empty or contains none of the four marker characters.
        /// </summary>
        public static string Escape(string text)
        {
            if (text == "" || (!text.Contains("{") && !text.Contains("}") && !text.Contains("<") && !text.Contains(">")))
            {
                return text;
            }

            List<char> specialChars = new List<char>{ '{', '}', '<', '>' };

            string resultString = string.Empty;
            string bufferedString = string.Empty;

            for (int i = 0; i < text.Length; i++)
            {
                char currentChar = text.ElementAt(i);

                switch (currentChar)
                {
                    case '{':
                        // A lone buffered backslash joins the brace. Any other buffer, including
                        // one ending in a backslash, is flushed as written.
                        if (bufferedString != "" && bufferedString.Length == 1 && bufferedString.First() == '\\')
                        {
                            bufferedString += currentChar.ToString();
                        }
                        else
                        {
                            resultString += bufferedString;
                            bufferedString = currentChar.ToString();
                        }
                        break;
                    case '}':
                        bufferedString += currentChar.ToString();

                        if (bufferedString.StartsWith("\\{") || bufferedString.StartsWith("{"))
                        {
                            string convertedString = ConvertUnescapedTextToEscapedText(bufferedString, "{", "}", shouldCheck: false);
                            resultString += convertedString;
                        }
                        else if (bufferedString.StartsWith("\\<") || bufferedString.StartsWith("<"))
                        {
                            string convertedString = ConvertUnescapedTextToEscapedText(bufferedString, "<", "}", shouldCheck: true);
                            resultString += convertedString;
                        }
                        else
                        {
                            resultString += bufferedString;
                        }

                        bufferedString = string.Empty;
                        break;
                    case '>':
                        bufferedString += currentChar.ToString();

                        if (bufferedString.StartsWith("\\{") || bufferedString.StartsWith("{"))
                        {
                            string convertedString = ConvertUnescapedTextToEscapedText(bufferedString, "{", ">", shouldCheck: true);
                            resultString += convertedString;
                        }
                        else
                        {
                            resultString += bufferedString;
                        }

                        bufferedString = string.Empty;
                        break;
                    case '<':
                        if (bufferedString != "")
                        {
                            // Unlike in Unescape, a trailing backslash stays with the flushed
                            // text; only a buffer that is just a backslash joins the '<'.
                            if (bufferedString.Contains("<"))
                            {
                                resultString += bufferedString;
                                bufferedString = currentChar.ToString();
                            }
                            else if (bufferedString.Length == 1 && bufferedString.First() == '\\')
                            {
                                bufferedString += currentChar.ToString();
                            }
                            else
                            {
                                resultString += bufferedString;
                                bufferedString = currentChar.ToString();
                            }
                        }
                        else
                        {
                            bufferedString += currentChar.ToString();
                        }
                        break;
                    case '\\':
                        // Unlike in Unescape, a backslash is buffered only when a special
                        // character follows, not merely because a candidate is open.
                        if (i < text.Length - 1 && specialChars.Contains(text.ElementAt(i + 1)))
                        {
                            bufferedString += currentChar.ToString();
                        }
                        else
                        {
                            resultString += currentChar.ToString();
                        }
                        break;
                    default:
                        if (bufferedString != "")
                        {
                            bufferedString += currentChar.ToString();
                        }
                        else
                        {
                            resultString += currentChar.ToString();
                        }
                        break;
                }
            }
            
            // An unclosed candidate is copied unchanged.
            if (bufferedString != "")
            {
                resultString += bufferedString;
            }

            return resultString;
        }

        /// <summary>
        /// Turns a buffer such as {1} into \{1\}. It keeps the text before the first closer and
        /// reads the body after the first opener. If the body passes the same checks as in the
        /// unescaping direction, it puts a backslash before the kept text and another before the
        /// closer. Trace for {b&gt; with '{' and '&gt;': the kept text is {b and the body is b, a
        /// valid code, so the result is \{b\&gt;.
        /// </summary>
        public static string ConvertUnescapedTextToEscapedText(string text, string startingSpecialChar, string endingSpecialChar, bool shouldCheck)
        {
            string resulted = text.Substring(0, text.IndexOf(endingSpecialChar));
            string tempString = resulted.Substring(text.IndexOf(startingSpecialChar) + 1);

            while (tempString.EndsWith("\\"))
            {
                tempString = tempString.Substring(0, tempString.Length - 1);
            }

            // An empty body, as in {}, is left as written.
            if (tempString == "")
            {
                return text;
            }

            // As when unescaping, "j" between braces counts as a marker.
            if (tempString == "j" && startingSpecialChar == "{" && endingSpecialChar == "}")
            {
                return "\\" + resulted + "\\" + endingSpecialChar;
            }

            // Formatting codes count only when shouldCheck is true, which Escape passes for the
            // <…} and {…> shapes.
            if (tempString.All(char.IsDigit) || (shouldCheck && CheckIfFormattingIsValid(tempString)))
            {
                //Tag
                return "\\" + resulted + "\\" + endingSpecialChar;
            }
            else
            {
                return text;
            }
        }
    }
}
