using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Markdig.Helpers;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// Decides, one char at a time, whether a markup symbol in translated text gets a backslash in
    /// front of it. Chars are looked at in their sentence context, so the same symbol can be
    /// escaped in one place and left alone in another.
    /// </summary>
    internal static class EscapeLogicHandler
    {
        #region Methods

        /// <summary>
        /// Checks whether the current character should be escaped or not, and outputs it to the result.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <param name="result">Result string.</param>
        /// <param name="escapeOptions">Escape logic to be used.</param>
        /// <param name="insideLinkText">If  true  the escape character can be suppressed inside code blocks.</param>
        public static void AppendCurrentCharToResult(IList<SectionChar> chars, int i, StringBuilder result, EscapeOptions escapeOptions, bool insideLinkText = false)
        {
            var currentChar = chars[i];
            
            // An escapeOptions value outside the three handled cases appends nothing, so the char
            // is dropped from the output.
            switch (escapeOptions)
            {
                case EscapeOptions.DoNotUnescape:
                    result.Append(currentChar.Char);
                    break;
                case EscapeOptions.ForcedEscape:
                    ForcedEscape(currentChar, result);
                    break;
                case EscapeOptions.FineTunedEscape:
                    FineTunedEscape(chars, i, result, insideLinkText);
                    break;
            }
        }

        /// <summary>
        /// Outputs the char to the result with escape, if it should be escaped.
        /// </summary>
        /// <param name="ch">Current char.</param>
        /// <param name="result">Result string.</param>
        private static void ForcedEscape(SectionChar ch, StringBuilder result)
        {
            // The decision looks at what has already been written to result, so chars must be
            // appended strictly in order.
            if (ShouldBeForcedEscaped(ch, result))
            {
                result.Append('\\');
            }

            result.Append(ch.Char);
        }

        /// <summary>
        /// Checks whether the char is in the escapeable chars. It also checks whether the char belongs to a numbered list or not for escaping reasons. (The HTML number must be kept, unless backward compatibility is broken)
        /// </summary>
        /// <param name="ch">Current char.</param>
        /// <param name="result">Result string.</param>
        /// <returns>True if indeed escape is needed. Otherwise false.</returns>
        private static bool ShouldBeForcedEscaped(SectionChar ch, StringBuilder result)
        {
            if (ch.Char.HasValue && CharsToEscape.Contains(ch.Char.Value))
            {
                // A dot is escaped only right after a digit, because "1." at a line start would
                // read as an ordered list item. For example, "v2.0" is written as "v2\.0", but
                // "end." stays as it is.
                if (ch.Char == '.')
                {
                    // A result that is still empty means the dot has no digit before it, so it is
                    // not escaped.
                    return result.Length > 0 && result[result.Length - 1].IsDigit();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the char is a markdown control character or not. Also checks the context, in which it is used.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <param name="result">Result string.</param>
        /// <param name="insideLinkText">If  true  the escape character can be suppressed inside code blocks.</param>
        private static void FineTunedEscape(IList<SectionChar> chars, int i, StringBuilder result, bool insideLinkText = false)
        {
            var ch = chars[i];
            
            // Non-symbol chars and null chars, such as tag positions, are copied through
            // untouched. Appending a null char adds nothing.
            if (!ch.Char.HasValue || (!CharsToEscape.Contains(ch.Char.Value) && ch.Char.Value != ')'))
            {
                result.Append(ch.Char);
                return;
            }
            
            if (ShouldBeFineTunedEscaped(chars, i, insideLinkText))
            {
                result.Append('\\');
            }

            result.Append(ch.Char);
        }

        /// <summary>
        /// Checks the context of the markdown symbol. Based on this it decides whether to escape or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <param name="insideLinkText">If  true  the escape character can be suppressed inside code blocks.</param>
        /// <returns></returns>
        private static bool ShouldBeFineTunedEscaped(IList<SectionChar> chars, int i, bool insideLinkText = false)
        {
            // A null char maps to '\0', which falls through to the default case and is never
            // escaped.
            var ch = chars[i].Char ?? '\0';

            switch (ch)
            {
                case '#':
                    return IsPossibleHeadingMarker(chars, i);
                case '!':
                    return IsPossibleImageLink(chars, i);
                case ')':
                case '.':
                    return IsPossibleOrderedListItem(chars, i);
                case '+':
                    return IsPossibleUnorderedListItem(chars, i);
                case '=':
                    // A run like "===" on its own line could underline a setext heading. A "=="
                    // later in the text could close a highlight marker.
                    return IsPossibleSetextHeadingOrFencedCodeBlockMarker(chars, i) || IsPossibleFormattingMarker(chars, i, true);
                case '~':
                    return IsPossibleSetextHeadingOrFencedCodeBlockMarker(chars, i) || IsPossibleFormattingMarker(chars, i, true) ||
                           IsPossibleFormattingMarker(chars, i, false);
                case '^':
                    return IsPossibleFormattingMarker(chars, i, false);
                case '<':
                    return IsPossibleHtmlTagMarker(chars, i);
                case '>':
                    return IsPossibleBlockQuoteMarker(chars, i);
                case '_':
                    // The horizontal line check looks at the whole sentence, not only at what
                    // comes before index i.
                    return IsPossibleHorizontalLine(chars, ch) || IsPossibleFormattingMarker(chars, i, true) || IsPossibleFormattingMarker(chars, i, false);
                case '*':
                    return IsPossibleHorizontalLine(chars, ch) || IsPossibleFormattingMarker(chars, i, true) || IsPossibleFormattingMarker(chars, i, false) ||
                           IsPossibleUnorderedListItem(chars, i);
                case '-':
                    return IsPossibleHorizontalLine(chars, ch) || IsPossibleUnorderedListItem(chars, i);
                case '`':
                    // Backticks are not escaped inside link text; everywhere else they always are.
                    return !insideLinkText;
                case '[':
                // These symbols are escaped wherever they appear, whatever their context.
                case '\\':
                case ']':
                case '|':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks whether it is certainly possible that this marker signals a heading.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if everything is valid likely a heading marker, otherwise false.</returns>
        private static bool IsPossibleHeadingMarker(IList<SectionChar> chars, int i)
        {
            // this means that there are up to 3 empty spaces before the marker
            // valid example: "  # This"
            if (i < 4)
            {
                // The chars before the marker, up to three of them, must all be whitespace. When i
                // is 0 this is true for an empty run.
                if (chars.Take(i).All(c => c.Char.HasValue && c.Char.Value.IsWhitespace()))
                {
                    // Skips the rest of the '#' run. If nothing follows the run, the hashes cannot
                    // open a heading.
                    var secondToken = chars.Skip(i + 1).SkipWhile(c => c.Char.HasValue && c.Char.Value == '#').FirstOrDefault();
                    if (secondToken == null)
                    {
                        return false;
                    }

                    // checking after the whitespace, because it is a mandatory token
                    var distance = chars.Skip(i + 1).ToList().IndexOf(secondToken);
                    const int maxHeadingLevel = 6;
                    // Up to six '#' are allowed and must be followed by whitespace. For "### x" at
                    // i=0 the distance is 2, so the marker is escaped.
                    return distance <= (maxHeadingLevel - 1) && secondToken.Char.HasValue && secondToken.Char.Value.IsWhitespace();
                }
            }

            // if the heading begins right after a new line there cannot be any leading spaces
            // valid example: "\n# This"
            if (i - 1 >= 0)
            {
                if (chars[i - 1].Char.HasValue)
                {
                    if (chars[i - 1].Char.GetValueOrDefault().IsWhitespace())
                    {
                        // In this branch the text after the hash run must be whitespace only, or
                        // empty.
                        var headingStart = chars.Skip(i + 1).SkipWhile(c => c.Char.HasValue && c.Char.Value == '#');
                        if (headingStart.All(c => c.Char.HasValue && c.Char.Value.IsWhitespace()))
                        {
                            return true;
                        }
                    }
                }
                else if (IsAfterANewlineMarkerAndWhitespaces(chars, i))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether it is possible that the marker signals and image link or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if the exclamation mark is followed by either a link, or a RentaZo link tag.</returns>
        private static bool IsPossibleImageLink(IList<SectionChar> chars, int i)
        {
            if (i + 1 < chars.Count)
            {
                return (chars[i + 1].Char.HasValue && chars[i + 1].Char.GetValueOrDefault() == '[') ||
                    (chars[i + 1].ITag != null && chars[i + 1].ITag.Name == "mq:mdlink");
            }

            return false;
        }

        /// <summary>
        /// Checks whether the current char signals an unordered list marker or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if either it is at the beginning of the input, or has some leading whitespaces and followings or is after a newline char and whitespaces,
        /// otherwise returns false.</returns>
        private static bool IsPossibleUnorderedListItem(IList<SectionChar> chars, int i)
        {
            // "i == 0" is already covered by "i < 4"; at most three leading chars are allowed.
            if (i == 0 || i < 4)
            {
                // The marker must be followed by whitespace: "- item" is a list item, but "-item"
                // is not.
                if ((i == 0 || chars.Take(i).All(c => c.Char.HasValue && c.Char.Value.IsWhitespace())) &&
                    i + 1 < chars.Count && chars[i + 1].Char.HasValue && chars[i + 1].Char.GetValueOrDefault().IsWhitespace())
                {
                    return true;
                }
            }

            return IsAfterANewlineMarkerAndWhitespaces(chars, i);
        }

        /// <summary>
        /// Checks whether the current char signals an ordered list marker or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if the chars up to the one following the current char match the regular expression,
        /// or if the char is after a newline char and whitespaces, otherwise returns false.</returns>
        private static bool IsPossibleOrderedListItem(IList<SectionChar> chars, int i)
        {
            // The pattern needs the char after the marker, so there must be at least one more char
            // after that as well.
            if (i + 2 < chars.Count)
            {
                // Everything up to and including the char after the marker is matched. For "12. x"
                // the text "12. " matches: optional spaces, 1 to 9 digits, a marker, then one
                // space.
                if (chars.Take(i + 2).All(c => c.Char.HasValue) && Regex.IsMatch(string.Join("", (chars.Take(i + 2).Where(c => c.Char.HasValue))
                    .Select(c => c.Char.GetValueOrDefault())), @"^[ ]*[0-9]{1,9}[.)]{1} $"))
                {
                    return true;
                }
            }

            return IsAfterANewlineMarkerAndWhitespaces(chars, i);
        }

        /// <summary>
        /// Checks whether the char marks a horizontal line or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="ch">Current char.</param>
        /// <returns>True if all chars are the current char or whitespaces, otherwise false.</returns>
        private static bool IsPossibleHorizontalLine(IList<SectionChar> chars, char ch)
        {
            // True even for a line that is all whitespace. For a line like "* * *", every '*' in
            // it gets escaped.
            return chars.All(c => c.Char.HasValue && (c.Char.Value == ch || c.Char.Value.IsWhitespace()));
        }

        /// <summary>
        /// Checks whether the current char signals a setext heading or fenced code block marker or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if the current chars match the regular expression, the number of leading spaces is not more than 3 and after the empty spaces and 
        /// the marker there follow only '=' or '~' or '`' chars till the end of the string, otherwise returns false.</returns>
        private static bool IsPossibleSetextHeadingOrFencedCodeBlockMarker(IList<SectionChar> chars, int i)
        {
            // this means that there are up to 3 empty spaces before the marker
            if (i < 4)
            {
                if (chars.Take(i).All(c => c.Char.HasValue && c.Char.Value.IsWhitespace()) &&
                    chars.Skip(i + 1).All(c => c.Char.HasValue) &&
                    Regex.IsMatch(string.Join("", chars.Skip(i).Where(c => c.Char.HasValue).Select(c => c.Char.GetValueOrDefault())), $@"^[{chars[i].Char.GetValueOrDefault()}]{{3,}}[ ]*$"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the current char is possibly a formatting marker or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <param name="isDoubleMarker">True in case of doublemarkers like **. Otherwise false.</param>
        /// <returns>True if the followings contain the asterisk in case of bold, else false.</returns>
        private static bool IsPossibleFormattingMarker(IList<SectionChar> chars, int i, bool isDoubleMarker = false)
        {
            var ch = chars[i].Char.GetValueOrDefault();
            if (isDoubleMarker)
            {
                // Null chars are turned into spaces, so a tag between two markers breaks up a
                // pair.
                return string.Join("", chars.Skip(i + 1).Select(c => c.Char.GetValueOrDefault(' '))).IndexOf($"{ch}{ch}") > -1;
            }

            return chars.Skip(i + 1).Any(c => c.Char.HasValue && c.Char.Value == ch);
        }

        /// <summary>
        /// Checks whether the current char signals an html tag or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if the char exists in the chars after the current char index (if there is an '&lt;'), there is a '>' char, otherwise returns false.</returns>
        private static bool IsPossibleHtmlTagMarker(IList<SectionChar> chars, int i)
        {
            // Skip(i) includes the '<' itself, but since that char is not '>', it does not affect
            // the result.
            return chars.Skip(i).Any(c => c.Char.HasValue && c.Char.Value == '>');
        }

        /// <summary>
        /// Checks whether the char signals a markdown block quote marker or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if the number of preceding spaces is not more than 3, otherwise returns false.</returns>
        private static bool IsPossibleBlockQuoteMarker(IList<SectionChar> chars, int i)
        {
            if (i < 4)
            {
                // Up to three leading chars are allowed, and they must all be whitespace.
                return chars.Take(i).All(c => c.Char.HasValue && c.Char.Value.IsWhitespace());
            }

            return false;
        }

        /// <summary>
        /// Goes in backwards manner and checks whether there is a newline char in the chars before the current index and there
        /// are only whitespaces after it or not.
        /// </summary>
        /// <param name="chars">List of sentence chars.</param>
        /// <param name="i">Index of the current char in the list.</param>
        /// <returns>True if the char is between a newline character and whitespaces, otherwise false.</returns>
        private static bool IsAfterANewlineMarkerAndWhitespaces(IList<SectionChar> chars, int i)
        {
            // Walks backwards over whitespace. A newline tag stops the walk with true; any other
            // char, or a tag that is not a newline tag, gives false.
            for (int j = i - 1; j >= 0; j--)
            {
                // Reads the first attribute of a tag named "mq:ch" as the newline marker value, so
                // such tags must have at least one attribute.
                if (chars[j].ITag != null && chars[j].ITag.Name == "mq:ch" && MarkdownConstants.NewlineMarkers.Contains(chars[j].ITag.Attributes[0].Value))
                {
                    return true;
                }
                else if (chars[j].Char.HasValue)
                {
                    if (chars[j].Char.GetValueOrDefault().IsWhitespace())
                    {
                        continue;
                    }
                }
                return false;
            }
            // Reaching the start of the sentence without finding a newline tag counts as not being
            // after a newline.
            return false;
        }

        #endregion Methods

        #region Fields
        /// <summary>
        /// Membership is checked first against this list; any symbol not in it is never escaped,
        /// except ')' in the fine-tuned escape, which can close an ordered list marker.
        /// </summary>
        private static readonly List<char> CharsToEscape = new List<char>(17) { '*', '_', '+', '-', '#', '`', '<', '>', '[', ']', '.', '~', '=', '!', '\\', '|', '^' };
        #endregion Fields
    }
}
