/*
 * Parses a translation returned as an XML-like chunk into a segment one character at a time,
 * through a state machine whose current state is the method held in stateHandler. The main loop
 * feeds each character to that handler, flushes the pending text run when a tag starts, and
 * handles a tag once the handler is back in Base with a tag pending. Formatting tags only switch
 * the style flags used for what follows; structural and other tags are appended with the flags in
 * force. All parse state lives in fields reset per call, so an instance serves one call at a time,
 * and the first error ends parsing.
 */
using System;
using System.Linq;
using System.Text;

using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal class XmlChunkTranslationParser: ITranslationParser
    {
        #region Variables

        /// <summary>
        /// Any handler that sets Error also fills errorMessage; the loop checks state after each
        /// handler call and stops at the first error.
        /// </summary>
        private enum ParserState { Ok, Error }
        /// <summary>
        /// Each state is a parameterless method that reads currentChar and chooses the handler for
        /// the next character by assigning stateHandler.
        /// </summary>
        private delegate void StateHandler();

        /// <summary>
        /// A new builder per call receives text runs and tags in the order they finish.
        /// </summary>
        private SegmentBuilder segmentBuilder;

        private ParserState state;
        private string errorMessage;
        /// <summary>
        /// The character being handled and its zero-based index in the chunk; error messages report
        /// this index.
        /// </summary>
        private char currentChar;
        private int currentPosition;

        /// <summary>
        /// Text read since the last tag; it is appended as one run with the style flags in force
        /// when the next tag starts or the chunk ends.
        /// </summary>
        private readonly StringBuilder currentTextRunBuilder = new StringBuilder();

        /// <summary>
        /// Style flags set by formatting tags and applied to text runs, structural tags and inline
        /// tags appended while they hold.
        /// </summary>
        private bool isBold;
        private bool isItalic;
        private bool isUnderline;
        private bool isSuperscript;
        private bool isSubscript;

        /// <summary>
        /// Name of an entity between '&amp;' and ';', without either delimiter.
        /// </summary>
        private readonly StringBuilder currentEntityBuilder = new StringBuilder();

        /// <summary>
        /// Attribute name and value being read; cleared after each attribute and after each
        /// finished tag.
        /// </summary>
        private readonly StringBuilder currentTagAttributeNameBuilder = new StringBuilder();
        private readonly StringBuilder currentTagAttributeValueBuilder = new StringBuilder();

        private StateHandler stateHandler;
        /// <summary>
        /// Tag being read, created on the character after '&lt;'. While non-null it tells the loop
        /// a tag is pending and tells InsideEntity that the entity belongs to an attribute value.
        /// </summary>
        private Tag currentTag;
        /// <summary>
        /// Quote that opened the current attribute value; only the same quote ends it, so the other
        /// kind stays literal text.
        /// </summary>
        private char currentTagAttributeQuoteChar;

        #endregion Variables

        #region ITranslationParser members

        /// <summary>
        /// Clears everything an earlier call may have left, including one that failed mid-tag or
        /// mid-entity, before parsing starts.
        /// </summary>
        public TranslationResult ParseTranslation(Segment source, string translation)
        {
            segmentBuilder = new SegmentBuilder();

            state = ParserState.Ok;
            errorMessage = string.Empty;

            currentTextRunBuilder.Clear();

            isBold = false;
            isItalic = false;
            isUnderline = false;
            isSuperscript = false;
            isSubscript = false;

            currentEntityBuilder.Clear();

            currentTagAttributeNameBuilder.Clear();
            currentTagAttributeValueBuilder.Clear();

            currentTag = null;

            TranslationResult result = ParseXmlChunk(translation);
            return result;
        }

        #endregion ITranslationParser members

        #region Parser

        /// <summary>
        /// A null chunk yields an error result and an empty one an empty segment, both before any
        /// state handler runs.
        /// </summary>
        private TranslationResult ParseXmlChunk(string xmlChunk)
        {
            if (xmlChunk == null)
            {
                return new TranslationResult { Exception = new Exception("The translation to be parsed is null.") };
            }

            if (xmlChunk == string.Empty)
            {
                return new TranslationResult { Translation = Segment.Empty };
            }

            // Every parse starts in Base, outside any tag.
            stateHandler = Base;

            currentPosition = 0;
            while (currentPosition < xmlChunk.Length)
            {
                currentChar = xmlChunk[currentPosition];

                // The handler consumes currentChar and sets the next state; it never moves
                // currentPosition.
                stateHandler();

                if (state == ParserState.Error)
                {
                    return new TranslationResult { Exception = new Exception(errorMessage) };
                }

                // Becoming TagStart means the character just read was '<' in text, so the text
                // read so far is emitted before the tag, with the flags that applied to it.
                bool IsTagStarting() => stateHandler == TagStart;
                if (IsTagStarting())
                {
                    AppendCurrentTextRunIfNotEmpty();
                }

                // A tag is complete when its '>' returned the machine to Base; each tag handler
                // sets currentTag to null, so the same tag is never handled twice.
                bool IsTagCompleted() => stateHandler == Base && currentTag != null;
                if (IsTagCompleted())
                {
                    HandleCurrentTag();
                }

                // Checked again because tag validation inside HandleCurrentTag can fail.
                if (state == ParserState.Error)
                {
                    return new TranslationResult { Exception = new Exception(errorMessage) };
                }

                // Advanced only here, so each character goes to exactly one handler call.
                currentPosition++;
            }

            // Text after the last tag is flushed here: for "x<br/>yz" the run "yz" is appended at
            // this point.
            AppendCurrentTextRunIfNotEmpty();

            return new TranslationResult { Translation = segmentBuilder.ToSegment() };
        }

        /// <summary>
        /// Does nothing for an empty run, so consecutive tags add no empty text.
        /// </summary>
        private void AppendCurrentTextRunIfNotEmpty()
        {
            if (currentTextRunBuilder.Length > 0)
            {
                string currentTextRun = currentTextRunBuilder.ToString();
                segmentBuilder.AppendString(currentTextRun, isBold, isItalic, isUnderline, isSuperscript, isSubscript);

                currentTextRunBuilder.Clear();
            }
        }

        /// <summary>
        /// Formatting is tested first, then structural; any other tag becomes an inline tag, so
        /// tags with unlisted names are kept rather than rejected.
        /// </summary>
        private void HandleCurrentTag()
        {
            if (FormattingTag.IsFormattingTag(currentTag))
            {
                HandleFormatting();
            }
            else if (StructuralTag.IsStructuralTag(currentTag))
            {
                AppendCurrentTagAsStructuralTag();
            }
            else
            {
                AppendCurrentTagAsInlineTag();
            }
        }

        /// <summary>
        /// An invalid structural tag sets the error state with the validator's message; a valid one
        /// is appended with the current flags only, its name and attributes not passed on. The tag
        /// and attribute builders are cleared either way.
        /// </summary>
        private void AppendCurrentTagAsStructuralTag()
        {
            var (isValid, error) = StructuralTag.Validate(currentTag);
            if (!isValid)
            {
                state = ParserState.Error;
                errorMessage = error;
            }
            else
            {
                segmentBuilder.AppendStructuralTag(isBold, isItalic, isUnderline, isSuperscript, isSubscript);
            }

            currentTag = null;
            currentTagAttributeNameBuilder.Clear();
            currentTagAttributeValueBuilder.Clear();
        }

        /// <summary>
        /// Converts every collected attribute and appends the tag with its type, name and the
        /// current style flags; this path runs no validation.
        /// </summary>
        private void AppendCurrentTagAsInlineTag()
        {
            var attributes = currentTag.Attributes.Select(
                attr => CreateAttrValPair(attr.Key, attr.Value)
            ).ToArray();

            InlineTag inlineTag = new InlineTag(currentTag.Type, currentTag.Name, attributes);

            segmentBuilder.AppendInlineTag(inlineTag, isBold, isItalic, isUnderline, isSuperscript, isSubscript);

            currentTag = null;
            currentTagAttributeNameBuilder.Clear();
            currentTagAttributeValueBuilder.Clear();
        }

        /// <summary>
        /// A value that AttributeValue recognizes as a row GUID uses the GUID form; any other value
        /// is passed on as text with false as the third argument.
        /// </summary>
        private static AttrValPair CreateAttrValPair(string key, string value)
        {
            var attributeValue = new AttributeValue(value);

            if (attributeValue.IsRowGuid)
            {
                return new AttrValPair(key, attributeValue.RowGuid);
            }

            return new AttrValPair(key, attributeValue.Value, false);
        }

        /// <summary>
        /// As with structural tags, an invalid formatting tag sets the error state; a valid one
        /// changes flags and adds nothing to the segment.
        /// </summary>
        private void HandleFormatting()
        {
            var (isValid, error) = FormattingTag.Validate(currentTag);
            if (!isValid)
            {
                state = ParserState.Error;
                errorMessage = error;
            }
            else
            {
                SetFormatingFlags(currentTag.Name, currentTag.Type);
            }

            currentTag = null;
            currentTagAttributeNameBuilder.Clear();
            currentTagAttributeValueBuilder.Clear();
        }

        /// <summary>
        /// An Open tag sets its flag and a Close or Empty tag clears it, with no nesting count, so
        /// in "&lt;mq:b&gt;&lt;mq:b&gt;a&lt;/mq:b&gt;b" the final "b" is not bold. Names outside
        /// this list change nothing.
        /// </summary>
        private void SetFormatingFlags(string tagName, InlineTagTypes tagType)
        {
            if (tagName == "mq:i") isItalic = tagType == InlineTagTypes.Open;
            else if (tagName == "mq:b") isBold = tagType == InlineTagTypes.Open;
            else if (tagName == "mq:u") isUnderline = tagType == InlineTagTypes.Open;
            else if (tagName == "mq:sub") isSubscript = tagType == InlineTagTypes.Open;
            else if (tagName == "mq:sup") isSuperscript = tagType == InlineTagTypes.Open;
        }

        /// <summary>
        /// Text state: '&lt;' and '&amp;' switch state without being stored, a bare '&gt;' is an
        /// error, and every other character, whitespace included, joins the text run.
        /// </summary>
        private void Base()
        {
            if (currentChar == '<')
            {
                stateHandler = TagStart;
            }
            else if (currentChar == '&')
            {
                stateHandler = InsideEntity;
            }
            else if (currentChar == '>')
            {
                errorMessage = $"Unexpected character: '{currentChar}' at position: {currentPosition} in content.";
                state = ParserState.Error;
            }
            else
            {
                currentTextRunBuilder.Append(currentChar);
                stateHandler = Base;
            }
        }

        /// <summary>
        /// Runs on the character after '&lt;': '/' starts a close tag whose name follows, a
        /// name-start character starts an open tag, and anything else, such as the space in "&lt;
        /// a&gt;", is an error.
        /// </summary>
        private void TagStart()
        {
            currentTag = new Tag();

            if (currentChar == '/')
            {
                currentTag.Type = InlineTagTypes.Close;
                stateHandler = TagNameStart;
            }
            else if (CharExtensions.IsNameFirst(currentChar))
            {
                currentTag.Type = InlineTagTypes.Open;
                currentTag.AppendToName(currentChar);

                stateHandler = InsideTagName;
            }
            else
            {
                errorMessage = $"Unexpected character: '{currentChar}' at position: {currentPosition} in tag after '<'.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// After "&lt;/" only a name-start character is accepted.
        /// </summary>
        private void TagNameStart()
        {
            if (CharExtensions.IsNameFirst(currentChar))
            {
                currentTag.AppendToName(currentChar);

                stateHandler = InsideTagName;
            }
            else
            {
                errorMessage = $"Unexpected character: '{currentChar}' at position: {currentPosition} in tag after '<'.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// While reading the name, '/' marks the tag Empty and expects the end, '&gt;' completes
        /// it, and whitespace leads to attributes.
        /// </summary>
        private void InsideTagName()
        {
            if (CharExtensions.IsTagNameInner(currentChar))
            {
                currentTag.AppendToName(currentChar);

                stateHandler = InsideTagName;
            }
            else if (currentChar == '/')
            {
                currentTag.Type = InlineTagTypes.Empty;
                stateHandler = TagEnd;
            }
            else if (currentChar == '>')
            {
                stateHandler = Base;
            }
            else if (char.IsWhiteSpace(currentChar))
            {
                stateHandler = TagNameEnd;
            }
            else
            {
                errorMessage = $"Unexpected character: '{currentChar}' at position: {currentPosition} in tag name.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// After '/' only whitespace and then '&gt;' may follow, so "&lt;br / &gt;" is accepted and
        /// "&lt;br/x&gt;" is not.
        /// </summary>
        private void TagEnd()
        {
            if (char.IsWhiteSpace(currentChar))
            {
                stateHandler = TagEnd;
            }
            else if (currentChar == '>')
            {
                stateHandler = Base;
            }
            else
            {
                errorMessage =
                    $"Unexpected character: '{currentChar}' at position {currentPosition} at end of self-closing tag.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// Between attributes, reached after whitespace following the name and right after each
        /// closing quote, so a="1"b="2" needs no space. It accepts more whitespace, another
        /// attribute, '/' or '&gt;'.
        /// </summary>
        private void TagNameEnd()
        {
            if (char.IsWhiteSpace(currentChar))
            {
                stateHandler = TagNameEnd;
            }
            else if (currentChar == '/')
            {
                currentTag.Type = InlineTagTypes.Empty;
                stateHandler = TagEnd;
            }
            else if (currentChar == '>')
            {
                stateHandler = Base;
            }
            else if (CharExtensions.IsNameFirst(currentChar))
            {
                currentTagAttributeNameBuilder.Append(currentChar);

                stateHandler = InsideTagAttributeName;
            }
            else
            {
                errorMessage = $"Unexpected character: '{currentChar}' at position: {currentPosition} inside tag.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// A name must reach '=', possibly after whitespace; an attribute with no value is an
        /// error.
        /// </summary>
        private void InsideTagAttributeName()
        {
            if (CharExtensions.IsAttributeNameInner(currentChar))
            {
                currentTagAttributeNameBuilder.Append(currentChar);

                stateHandler = InsideTagAttributeName;
            }
            else if (currentChar == '=')
            {
                stateHandler = TagAttributeValueStart;
            }
            else if (char.IsWhiteSpace(currentChar))
            {
                stateHandler = TagAttributeNameEnd;
            }
            else
            {
                errorMessage = $"Unexpected character: '{currentChar}' at position {currentPosition} in attribute name.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// Only whitespace or '=' may follow a finished name, so "&lt;x a &gt;" fails here.
        /// </summary>
        private void TagAttributeNameEnd()
        {
            if (char.IsWhiteSpace(currentChar))
            {
                stateHandler = TagAttributeNameEnd;
            }
            else if (currentChar == '=')
            {
                stateHandler = TagAttributeValueStart;
            }
            else
            {
                errorMessage =
                    $"Unexpected character: '{currentChar}' at position: {currentPosition} after attribute name.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// Only whitespace or an opening quote may follow '='; an unquoted value such as a=1 is an
        /// error.
        /// </summary>
        private void TagAttributeValueStart()
        {
            if (char.IsWhiteSpace(currentChar))
            {
                stateHandler = TagAttributeValueStart;
            }
            else if (currentChar == '\'' || currentChar == '"')
            {
                currentTagAttributeQuoteChar = currentChar;
                stateHandler = InsideTagAttributeValue;
            }
            else
            {
                errorMessage =
                    $"Unexpected character: '{currentChar}' at position: {currentPosition} after attribute name '='.";
                state = ParserState.Error;
            }
        }

        /// <summary>
        /// The matching quote ends the value: a repeated or empty name is an error, otherwise the
        /// pair is stored and parsing returns to TagNameEnd. Both builders are cleared in every
        /// case. '&amp;' starts an entity, and every other character, '&lt;' and '&gt;' included,
        /// is kept literally.
        /// </summary>
        private void InsideTagAttributeValue()
        {
            if (currentChar == currentTagAttributeQuoteChar)
            {
                string currentTagAttributeName = currentTagAttributeNameBuilder.ToString();
                if (currentTag.Attributes.ContainsKey(currentTagAttributeName))
                {
                    errorMessage = "Duplicate attribute '" + currentTagAttributeName + "' in tag '" + currentTag.Name + "'.";
                    state = ParserState.Error;
                }
                else if (currentTagAttributeName == string.Empty)
                {
                    errorMessage = "Attribute in tag '" + currentTag.Name + "' without name.";
                    state = ParserState.Error;
                }
                else
                {
                    string currentTagAttributeValue = currentTagAttributeValueBuilder.ToString();
                    currentTag.Attributes.Add(currentTagAttributeName, currentTagAttributeValue);

                    stateHandler = TagNameEnd;
                }

                currentTagAttributeValueBuilder.Clear();
                currentTagAttributeNameBuilder.Clear();
            }
            else if (currentChar == '&')
            {
                stateHandler = InsideEntity;
            }
            else
            {
                currentTagAttributeValueBuilder.Append(currentChar);
                stateHandler = InsideTagAttributeValue;
            }
        }

        /// <summary>
        /// Collects the entity name until ';', then EntityParser turns it into one character that
        /// goes to the text run or to the attribute value, and parsing returns to the state the
        /// entity began in. The length check runs before appending, so names of up to 11 characters
        /// pass and a 12th character fails. The builder is cleared after every finished or failed
        /// entity.
        /// </summary>
        private void InsideEntity()
        {
            if (currentChar == ';')
            {
                var parserResult = EntityParser.Parse(currentEntityBuilder.ToString());
                if (parserResult.IsSuccess)
                {
                    // currentTag is non-null here only when the entity began in an attribute
                    // value, because Base runs only after any pending tag has been handled and
                    // cleared.
                    if (currentTag == null)
                    {
                        currentTextRunBuilder.Append(parserResult.Character);

                        stateHandler = Base;
                    }
                    else
                    {
                        currentTagAttributeValueBuilder.Append(parserResult.Character);

                        stateHandler = InsideTagAttributeValue;
                    }
                }
                else
                {
                    errorMessage = parserResult.ErrorDescription;
                    state = ParserState.Error;
                }

                currentEntityBuilder.Clear();
            }
            else if (!CharExtensions.CanBeEntityText(currentChar))
            {
                errorMessage = $"Invalid character: '{currentChar}' at position {currentPosition} in entity.";
                state = ParserState.Error;

                currentEntityBuilder.Clear();
            }
            else if (currentEntityBuilder.Length > 10)
            {
                errorMessage = $"Entity at position {currentPosition} too long.";
                state = ParserState.Error;

                currentEntityBuilder.Clear();
            }
            else
            {
                currentEntityBuilder.Append(currentChar);
                stateHandler = InsideEntity;
            }
        }

        #endregion Parser
    }
}
