using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using RentaZo.MTInterfaces;

namespace RentaZo.Common
{
    /// <summary>
    /// Lenient XML reader that splits a document into text, entity, tag, comment, CDATA, script, DTD and conditional comment states.
    /// XML declarations are handled like scripts.
    /// </summary>
    public class RentaZoXmlReader : IDisposable
    {
        /// <summary>
        /// State method that will receive the next character. The state methods and Read reassign
        /// it, and currentStateIsStateBase is set alongside it; StopReading looks only at that
        /// flag. After a failed markup attempt that ended on '&lt;', Read leaves this at
        /// StateTagPos while the flag stays true, so the next call counts as starting from text.
        /// </summary>
        private StateFunction currentState;
        private bool currentStateIsStateBase;
        /// <summary>
        /// Source of characters. It is null when opening the file failed; EOF is then true,
        /// Position gives 0 and Length gives 1.
        /// </summary>
        private System.IO.StreamReader orig = null;
        /// <summary>
        /// Kind of token being built. State methods set it as they recognise markup, and
        /// UpdateStateVariables switches on it to decide how FullValue, Name and Value are filled.
        /// </summary>
        private RentaZoXmlReaderStates valuestate;
        /// <summary>
        /// Text of the current token as the state methods see it. For text, entities, comments,
        /// CDATA and scripts it is the whole token; inside a tag it holds only the tag name or the
        /// attribute fragment being parsed.
        /// </summary>
        private StringBuilder buildingvalue;
        /// <summary>
        /// Raw characters of the markup read in this call. On EndError, Read copies it into
        /// buildingvalue so the whole failed attempt comes out as text, and for tags
        /// UpdateStateVariables uses it as FullValue because it is the only complete copy of the
        /// tag source.
        /// </summary>
        private StringBuilder safebuffer;
        /// <summary>
        /// Cleared by the constructors' catch blocks when opening or priming fails; Initialize sets
        /// it to true only after every field is assigned.
        /// </summary>
        private bool valid;
        /// <summary>
        /// Used with erroratts only in State220 to format the warning appended to errorlog.
        /// </summary>
        private string errormessage = "";
        private string[] erroratts;
        /// <summary>
        /// One character of lookahead that ReadFromStream takes after a carriage return; -1 means
        /// empty. EOF also waits for this to be consumed, so a parked character is never lost at
        /// the end of the stream.
        /// </summary>
        private int peekChar = -1;
        /// <summary>
        /// Starts at 1 and is advanced once per line break. column starts at 0 and is advanced
        /// before a character is returned, so the first character of a line has column 1.
        /// </summary>
        private int line = 1;
        /// <summary>
        /// Warnings for the current token only, since Read empties it at the start of each call.
        /// </summary>
        private StringBuilder errorlog = new StringBuilder();
        /// <summary>
        /// Names of tags whose syntax errors are recovered by HandleError instead of turning the
        /// tag into text; null means no tag gets that treatment.
        /// </summary>
        private List<string> structuralTags;
        private bool handleNamesCaseInsensitive;
        /// <summary>
        /// Public results rebuilt by UpdateStateVariables. name and value may be set to null for
        /// token kinds that lack them and are recreated at the start of the next update.
        /// </summary>
        private StringBuilder fullvalue;
        private StringBuilder name;
        private StringBuilder value;
        private int column;
        /// <summary>
        /// Marker that opened the current script block; only this same marker followed by '&gt;'
        /// ends it.
        /// </summary>
        private char foundScriptMarkerCharacter;
        private bool treatScriptTagsAsHtml = false;
        private bool allowUnfinishedProcessingInstructionsAtAndOfFile = false;
        private bool handleConditionalComments = false;
        /// <summary>
        /// Filled at the start of each Read from the token being replaced. lastTagType and
        /// lasttagname change only when that token was a tag, so they keep naming the most recent
        /// tag across text and other tokens.
        /// </summary>
        private RentaZoXmlReaderStates lastState = RentaZoXmlReaderStates.sbase;
        private RentaZoXmlITagType lastTagType = RentaZoXmlITagType.OpenClose;
        private string lasttagname = null;
        /// <summary>
        /// Both stay -1 unless a tag name begins during the current Read.
        /// </summary>
        private int tagBeginingLine = -1;
        private int tagBeginningColumn = -1;
        /// <summary>
        /// '?' by default, so '&lt;?' opens a script block; ScriptMarkerCharacters replaces the
        /// whole list.
        /// </summary>
        private List<char> scriptMarkerCharacters = new List<char>(new char[] { '?' });
        /// <summary>
        /// Second reader over the same input, read once in the constructor and then once at the
        /// start of every Read here, so it stays one token ahead. It is null unless look-ahead was
        /// requested.
        /// </summary>
        private RentaZoXmlReader nextStateReader = null;

        /// <summary>
        /// Tag object being built. Read sets it to null when markup fails and, on EndSuccess,
        /// attaches currentAttributes to it.
        /// </summary>
        private RentaZoXmlITag currentInlineTag = null;
        /// <summary>
        /// Quote character that opened the current attribute value; State230 ends the value only on
        /// this same character.
        /// </summary>
        private char currentAttrQuote;
        /// <summary>
        /// Attributes gathered for the tag in progress. The tag states clear it each time they
        /// create a new tag object, and Read copies it into the tag as an array on EndSuccess.
        /// </summary>
        private List<RentaZoXmlAttr> currentAttributes = new List<RentaZoXmlAttr>();

        /// <summary>
        /// TRUE if the first none-whitespace character is part of an XML declaration.
        /// This value could only be TRUE when the first value is a script character.
        /// </summary>
        public bool IsXmlDeclaration { get; private set; }
        
        /// <summary>
        /// The position where the XmlReader is described by AN UNREAL NUMBER. 
        /// THIS ACCESSOR IS ACCESIBLE BEFORE YOU CALL READ OR BEFORE YOU CHECK ITS VALIDITY!
        /// Use Position and Length to determinate how much of the stream is proceeded!
        /// </summary>
        public long Position
        {
            // BaseStream.Position counts the bytes the StreamReader has pulled into its buffer. It
            // therefore runs ahead of the characters actually handed to the state machine, and
            // moves in buffer-sized steps.
            get
            {
                if (orig == null)
                {
                    return 0;
                }
                else
                {
                    return orig.BaseStream.Position;
                }
            }
        }

        /// <summary>
        /// The actual length of the file. THIS ACCESSOR IS ACCESIBLE BEFORE YOU CALL READ OR BEFORE YOU CHECK ITS VALIDITY!
        /// </summary>
        public long Length
        {
            get
            {
                if (orig == null)
                {
                    // With no stream this gives 1, so Position/Length evaluates to 0/1 rather than
                    // dividing by zero.
                    return 1;
                }
                else
                {
                    return orig.BaseStream.Length;
                }
            }
        }

        //Ctor
#pragma warning disable CS1572 // XML comment has a param tag for 'structuralTags', but there is no parameter by that name
#pragma warning disable CS1573 // Parameter has no matching param tag in the XML comment (but other parameters do)
        /// <remarks>Warning! Structural Tags can not be handled correctly inside of WSML conditional tags!</remarks>
        /// <param name="handleNamesCaseInsensitive">TRUE if structuralTags comparison between tags is case insensitive.</param>
        public RentaZoXmlReader(string filename, Encoding enc, bool nextStateInfoRequired, List<string> structuralTags = null, bool handleNamesCaseInsensitive = false)
#pragma warning restore CS1573 // Parameter has no matching param tag in the XML comment (but other parameters do)
#pragma warning restore CS1572 // XML comment has a param tag for 'structuralTags', but there is no parameter by that name
        {
            // Any exception while opening the file, or while building and priming the look-ahead
            // reader, leaves valid false. If the open itself failed, orig stays null and EOF is
            // immediately true.
            try
            {
                // With an explicit encoding, byte order mark detection is switched off so exactly
                // that encoding is used; with null, StreamReader detects the encoding from a byte
                // order mark.
                if (enc != null)
                {
                    Initialize(new System.IO.StreamReader(filename, enc, false), structuralTags, handleNamesCaseInsensitive);
                }
                else
                {
                    Initialize(new System.IO.StreamReader(filename, true), structuralTags, handleNamesCaseInsensitive);
                }

                // The look-ahead opens the same file on its own, with the same settings but no
                // look-ahead of its own. Priming it here, and advancing it again at every Read,
                // leaves it one call ahead: after n Reads on this reader it has done n+1.
                if (nextStateInfoRequired)
                {
                    nextStateReader = new RentaZoXmlReader(filename, enc, false, structuralTags, handleNamesCaseInsensitive);
                    nextStateReader.Read(); //load first state infos.
                }
            }
            catch
            {
                // A failure in creating the look-ahead also lands here and marks this reader
                // invalid, although its own stream is already open.
                valid = false;
            }
        }

        /// <summary>
        /// Wraps an existing StreamReader with no look-ahead; the static helpers use this form.
        /// </summary>
        public RentaZoXmlReader(System.IO.StreamReader orig, List<string> structuralTags = null, bool handleNamesCaseInsensitive = false)
        {
            try
            {
                Initialize(orig, structuralTags, handleNamesCaseInsensitive);
            }
            catch
            {
                valid = false;
            }
        }

        /// <summary>
        /// The Next* properties describe the token one ahead in nextStateStreamReader, so it has to
        /// deliver the same text as orig for them to refer to this document.
        /// </summary>
        public RentaZoXmlReader(System.IO.StreamReader orig, System.IO.StreamReader nextStateStreamReader, List<string> structuralTags = null, bool handleNamesCaseInsensitive = false, bool nextStateInfoRequired = false)
        {
            try
            {
                Initialize(orig, structuralTags, handleNamesCaseInsensitive);

                if (nextStateInfoRequired)
                {
                    // The nested reader gets no stream of its own to look ahead with, and false,
                    // so the chain stops at one level.
                    nextStateReader = new RentaZoXmlReader(nextStateStreamReader, null, structuralTags, handleNamesCaseInsensitive, false);
                    nextStateReader.Read(); //load first state infos.
                }
            }
            catch
            {
                valid = false;
            }
        }

        /// <summary>
        /// Puts the machine into StateBase with empty buffers. Line, column, peekChar and the
        /// option fields keep their initial values.
        /// </summary>
        private void Initialize(StreamReader orig, List<string> structuralTags, bool handleNamesCaseInsensitive)
        {
            this.orig = orig;
            currentState = new StateFunction(StateBase);
            currentStateIsStateBase = true;
            buildingvalue = new StringBuilder();
            safebuffer = new StringBuilder();
            fullvalue = new StringBuilder();
            name = new StringBuilder();
            value = new StringBuilder();
            valid = true;
            this.structuralTags = structuralTags;
            this.handleNamesCaseInsensitive = handleNamesCaseInsensitive;
        }

        /// <summary>
        /// The line where the last tag has started.
        /// </summary>
        public int TagBeginningLine
        {
            get
            {
                return tagBeginingLine;
            }
        }

        /// <summary>
        /// The position relative to the beginning of the line where the last tag has started.
        /// </summary>
        public int TagBeginningColumn
        {
            get
            {
                return tagBeginningColumn;
            }
        }

        private int ReadFromStream()
        {
            if (peekChar >= 0)
            {
                // A parked line feed completes a CR LF pair, so it is the character that moves to
                // the next line.
                if (peekChar == 10)
                {
                    line++;
                    column = 0;
                    int rv = peekChar;
                    peekChar = -1;
                    return rv;
                }
                else if (peekChar == 13)
                {
                    int ch = orig.Read();
                    if (ch == 10)
                    {
                        int rv = peekChar;
                        peekChar = ch;
                        column++;
                        return rv;
                    }
                    else
                    {
                        int rv = peekChar;
                        peekChar = ch;
                        line++;

                        column = 0;
                        return rv;
                    }
                }
                else
                {
                    column++;
                    int rv = peekChar;
                    peekChar = -1;
                    return rv;
                }
            }
            else
            {

                // Fresh read. At the end of the stream orig.Read gives -1, which is returned
                // unchanged.
                int ch = orig.Read();
                if (ch == 13)
                {
                    // A CR is decided by what follows it, so one character is read ahead and
                    // parked. If that character is also the end of the stream, peekChar becomes -1
                    // again.
                    peekChar = orig.Read();
                    if (peekChar == 10)
                    {
                        column++;
                        return ch;
                    }
                    else
                    {
                        line++;
                        column = 0;
                        return ch;
                    }

                }
                else if (ch == 10)
                {
                    line++;
                    column = 0;
                    return ch;
                }
                else
                {
                    column++;
                    return ch;
                }

            }
        }

        /// <summary>
        /// The current line.
        /// </summary>
        public int Line
        {
            get
            {
                return line;
            }
        }

        /// <summary>
        /// The current column.
        /// </summary>
        public int Column
        {
            get
            {
                return column;
            }
        }

        /// <summary>
        /// The error messages collected during the last read.
        /// </summary>
        public string Error
        {
            get
            {
                return errorlog.ToString();
            }
        }

        /// <summary>
        /// Reads one token. limit caps how many state-method calls this call may make; -1 means no
        /// cap. Returns false only when the cap was reached, because the token may then be cut
        /// short. With -1, count can never equal limit, so the result is true.
        /// </summary>
        private bool Read(int limit)
        {
            // Both buffers start empty for every token. The states that can open a call in the
            // middle of a token (StateEntity, StateTagPos) put back the '&' or '<' that ended the
            // previous call.
            safebuffer.Length = 0; ;
            // The StateBase flag as it stood at the start of the call. StopReading compares it
            // with left (after the first character) and with the current flag to decide where the
            // token ends.
            StateFunction oldCurrentState = currentState;
            bool oldCurrentStateIsStateBase = currentStateIsStateBase;

            StateFunction left = currentState;
            bool leftIsStateBase = currentStateIsStateBase;

            buildingvalue.Remove(0, buildingvalue.Length);
            errorlog.Remove(0, errorlog.Length);
            tagBeginingLine = -1;
            tagBeginningColumn = -1;

            // The token about to be replaced becomes LastState. Tag is read here, before anything
            // is overwritten, so a following text token still knows the tag before it.
            lastState = valuestate;
            if (lastState == RentaZoXmlReaderStates.stag)
            {
                lastTagType = this.Tag.Type;
                lasttagname = this.Tag.Name;
            }

            // Advanced before this reader consumes anything, which keeps the two exactly one token
            // apart.
            if (nextStateReader != null)
            {
                nextStateReader.Read();
            }

            int r;
            bool isfirst = false;
            StateResult rv = StateResult.EndSuccess;
            int count = 0;

            // Ends when StopReading sees the token finished, at end of input, or once limit calls
            // have been made. StateDTD reads its whole declaration inside a single call, so it
            // counts as one here.
            while (!StopReading(oldCurrentStateIsStateBase, leftIsStateBase) && !EOF && (limit == -1 || limit > count))
            {
                r = ReadFromStream();
                count++;
                // The active state consumes the character and may replace currentState for the
                // next one.
                rv = currentState((char)(r));
                if (rv != StateResult.Ready)
                {
                    // Malformed markup: everything read in this call is returned as text, and the
                    // machine goes back to StateBase.
                    if (rv == StateResult.EndError)
                    {
                        currentInlineTag = null;
                        // When StateTagPos itself fails on a second '<', as in '<<', that '<' was
                        // already appended to safebuffer. It is removed so it can start the next
                        // token instead of ending this text. State030 and HandleError remove such
                        // a '<' on their own before returning EndError.
                        if (currentState == StateTagPos && !EOF && ((char)r == '<'))
                        {
                            if (safebuffer[safebuffer.Length - 1] != '<')
                            {
                                throw new Exception("This condition should be satisfied at this point.");
                            }
                            safebuffer.Remove(safebuffer.Length - 1, 1);
                        }
                        currentState = StateBase;
                        currentStateIsStateBase = true;
                        valuestate = RentaZoXmlReaderStates.sbase;
                        // If the failing character was '<' and input remains, the next Read starts
                        // directly in StateTagPos with that '<' already consumed.
                        // currentStateIsStateBase stays true, so StopReading treats that call as
                        // one that began in text. For '<a b<c>' this gives text '<a b' and then
                        // the tag 'c'.
                        if ((char)r == '<' && !EOF)
                        {
                            currentState = StateTagPos;
                        }
                        // The raw characters of the failed attempt become the text token.
                        buildingvalue.Length = 0;
                        buildingvalue.Append(safebuffer);
                        safebuffer.Length = 0;
                        break;
                    }
                    else if (rv == StateResult.EndSuccess)
                    {
                        currentState = StateBase;
                        currentStateIsStateBase = true;

                        if (currentInlineTag != null)
                        {
                            currentInlineTag.Attributes = currentAttributes.ToArray();
                        }
                    }

                }
                // left records the state after the first character only. In a call that starts in
                // text and whose first character is '<', left is StateTagPos, which tells
                // StopReading that this call is reading markup, so the token ends on the return to
                // StateBase.
                if (!isfirst)
                {
                    left = currentState;
                    leftIsStateBase = currentStateIsStateBase;
                    isfirst = true;
                }
            }
            // Input ended inside unfinished markup, that is, the last result was not EndSuccess.
            if (EOF && currentState != StateBase)
            {
                if (rv != StateResult.EndSuccess)
                {
                    // Text ending in '<', such as 'abc<': the last step left StateTagPos with
                    // buildingvalue 'abc' and an empty safebuffer. After these two appends both
                    // hold 'abc<', which is then returned as text.
                    if (currentState == StateTagPos)
                    {
                        buildingvalue.Append('<');
                        safebuffer.Append(buildingvalue);
                    }
                    // An unterminated script stays an sscript token only when
                    // AllowUnfinishedProcessingInstructionsAtAndOfFile is set and the machine is
                    // still in StateScript. Any other unfinished construct becomes text taken from
                    // safebuffer.
                    if (!AllowUnfinishedProcessingInstructionsAtAndOfFile || currentState != StateScript)
                    {
                        currentInlineTag = null;
                        currentState = StateBase;
                        currentStateIsStateBase = true;
                        valuestate = RentaZoXmlReaderStates.sbase;
                        buildingvalue.Length = 0;
                        buildingvalue.Append(safebuffer);
                        safebuffer.Length = 0;
                    }

                }
            }

            // Builds FullValue, Name, Value and IsXmlDeclaration from the finished buffers and
            // empties safebuffer.
            UpdateStateVariables();

            return !(count == limit);
        }

        public void Read()
        {
            // Reads the next token with no cap on characters.
            Read(-1);
        }

        #region STATE SPACE

        /// <summary>
        /// Ready means keep feeding characters, EndSuccess means the token is complete, and
        /// EndError means the markup is malformed and the attempt falls back to text.
        /// </summary>
        enum StateResult { Ready, EndSuccess, EndError };
        delegate StateResult StateFunction(char c);

        /// <summary>
        /// Collects text until '&lt;' or '&amp;'. Those two characters are not stored here; the
        /// state reached on the next call adds them back. Leaving StateBase clears
        /// currentStateIsStateBase, which makes StopReading end the text token: 'ab&lt;c' yields
        /// the text 'ab', and the next Read begins in StateTagPos.
        /// </summary>
        private StateResult StateBase(char c)
        {
            valuestate = RentaZoXmlReaderStates.sbase;
            if (c == '<')
            {
                currentState = StateTagPos;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '&')
            {
                currentState = StateEntity;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else
            {
                buildingvalue.Append(c);
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Builds an '&amp;name;' token. On the first character of a call buildingvalue is empty,
        /// so the '&amp;' that StateBase consumed is put back in both buffers first.
        /// </summary>
        private StateResult StateEntity(char c)
        {
            valuestate = RentaZoXmlReaderStates.sentity;
            if (buildingvalue.Length == 0)
            {
                buildingvalue.Append('&');
                safebuffer.Append('&');
            }
            StateResult rv = StateResult.Ready;
            // ';' completes the entity and returns the machine to StateBase, so '&lt;' becomes a
            // token of its own.
            if (c == ';')
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
                buildingvalue.Append(c);
                safebuffer.Append(c);
                rv = StateResult.EndSuccess;
                return rv;
            }

            // The first character after '&' has to be a name-start character or '#', and later
            // ones name characters. So '&#' followed by digits passes, while a space right after
            // '&' fails.
            bool isTagError = false;
            if (buildingvalue.Length == 1 && !IsValidNameStartChar(c) && c != '#')
            {
                isTagError = true;
            }
            else if (buildingvalue.Length > 1 && !IsValidNameChar(c))
            {
                isTagError = true;
            }

            // A '<' ends the broken entity and starts a tag. Read then removes the '<' from
            // safebuffer (currentState is StateTagPos) and resumes in StateTagPos, so '&ab<x>'
            // gives the text '&ab' and then the tag 'x'.
            if (isTagError && c == '<')
            {
                valuestate = RentaZoXmlReaderStates.sbase;
                currentState = StateTagPos;
                currentStateIsStateBase = false;
                safebuffer.Append(c);
                return StateResult.EndError;
            }
            else if (isTagError)
            {
                valuestate = RentaZoXmlReaderStates.sbase;
                currentState = StateBase;
                currentStateIsStateBase = true;
                buildingvalue.Append(c);
                safebuffer.Append(c);
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Append(c);
                safebuffer.Append(c);
                return rv;
            }
        }

        /// <summary>
        /// Accepts every name-start character plus digits, '-', '.' and the further code points and
        /// ranges listed.
        /// </summary>
        private static bool IsValidNameChar(char c)
        {
            if (IsValidNameStartChar(c))
            {
                return true;
            }
            if (c >= '0' && c <= '9')
            {
                return true;
            }
            if (c == '-' || c == '.' || c == 183)
            {
                return true;
            }
            if (c >= 0x0300 && c <= 0x036f) //combining character
            {
                return true;
            }
            if (c >= 0x203F && c <= 0x2040)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts letters, ':', '_', digits and a series of ranges above the ASCII block. Digits
        /// are accepted here too, so '&lt;1a&gt;' is read as a tag named '1a'.
        /// </summary>
        private static bool IsValidNameStartChar(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return true;
            }
            if (c == ':')
            {
                return true;
            }
            if (c >= 'A' && c <= 'Z')
            {
                return true;
            }
            if (c == '_')
            {
                return true;
            }
            if (c >= 'a' && c <= 'z')
            {
                return true;
            }
            if (c >= 0xC0 && c <= 0xD6)
            {
                return true;
            }
            if (c >= 0xD8 && c <= 0xF6)
            {
                return true;
            }
            if (c >= 0xF8 && c <= 0x2FF)
            {
                return true;
            }
            if (c >= 0x370 && c <= 0x37d)
            {
                return true;
            }
            if (c >= 0x37F && c <= 0x1FFF)
            {
                return true;
            }
            if (c >= 0x200C && c <= 0x200D)
            {
                return true;
            }
            if (c >= 0x2070 && c <= 0x218F)
            {
                return true;
            }
            if (c >= 0x2C00 && c <= 0x2FEF)
            {
                return true;
            }
            if (c >= 0x3001 && c <= 0xD7ff)
            {
                return true;
            }
            if (c >= 0xF900 && c <= 0xFDcf)
            {
                return true;
            }
            if (c >= 0xFDF0 && c <= 0xFFFD)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Entered with the '&lt;' already consumed; decides what kind of markup follows. It first
        /// puts '&lt;' back into buildingvalue and copies it together with c into safebuffer, so
        /// that a failure returns both as text.
        /// </summary>
        private StateResult StateTagPos(char c)
        {
            buildingvalue.Append('<');
            safebuffer.Append(buildingvalue);
            safebuffer.Append(c);
            // '/' is tested before the script-tag rule, so '</script>' is still read as a closing
            // tag. When TreatScriptTagsAsHtml is set and the last tag read was an open 'script',
            // any other '<' is given back as text through EndError. In both the '/' case and the
            // name case below, the recorded tag position is that of the character right after '<'.
            if (c == '/')
            {
                tagBeginingLine = line;
                tagBeginningColumn = column;
                buildingvalue.Length = 0;
                currentState = State030;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (TreatScriptTagsAsHtml && LastTagName != null && LastTagName.ToLowerInvariant() == "script" && LastTagType == RentaZoXmlITagType.Open)
            {
                //E.g.: orig: XYZ<script> <input id="5" src="ck"/>ZXY</script>ZYX should be treated as HTML
                return StateResult.EndError;
            }
            else if (c == '!')
            {
                // '<!' leads to comments, CDATA, DTDs or conditional comments; StateCommCdata
                // decides from the next character.
                currentState = StateCommCdata;
                currentStateIsStateBase = false;
                buildingvalue.Append(c);
                return StateResult.Ready;
            }
            else if (scriptMarkerCharacters.Contains(c))
            {
                // A configured marker, '?' by default, opens a script block such as an XML
                // declaration; the marker is remembered so that only it can close the block.
                foundScriptMarkerCharacter = c;
                currentState = StateScript;
                currentStateIsStateBase = false;
                buildingvalue.Append(c);
                return StateResult.Ready;
            }
            else
            {
                // buildingvalue holds just '<' here, so only the first-character test applies. A
                // space or '=' right after '<' ends the attempt, and 'a < b' comes out as text.
                if (buildingvalue.Length == 1 && !IsValidNameStartChar(c))
                {
                    return StateResult.EndError;
                }
                else if (buildingvalue.Length > 1 && !IsValidNameChar(c))
                {
                    return StateResult.EndError;
                }

                tagBeginingLine = line;
                tagBeginningColumn = column;
                // From here on buildingvalue holds only the tag name, without '<'; State100
                // extends it.
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State100;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Collects everything up to the opening marker followed by '&gt;'. Another marker
        /// character does not end the block: with '%' and '?' both configured, '&lt;%a?&gt;b%&gt;'
        /// ends only at '%&gt;'.
        /// </summary>
        private StateResult StateScript(char c)
        {
            valuestate = RentaZoXmlReaderStates.sscript;
            if (scriptMarkerCharacters.Contains(c) && c == foundScriptMarkerCharacter)
            {
                currentState = StateScriptEnd;
                currentStateIsStateBase = false;
            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// The '&gt;' branch leaves currentStateIsStateBase false; Read's EndSuccess branch sets
        /// it. Repeated markers keep waiting, so '??&gt;' still closes, and any other character
        /// returns to the script body.
        /// </summary>
        private StateResult StateScriptEnd(char c)
        {
            currentStateIsStateBase = false;
            buildingvalue.Append(c);
            safebuffer.Append(c);
            if (c == '>')
            {
                currentState = StateBase;
                return StateResult.EndSuccess;
            }
            else if (scriptMarkerCharacters.Contains(c) && c == foundScriptMarkerCharacter)
            {
                currentState = StateScriptEnd;
                return StateResult.Ready;
            }
            else
            {
                currentState = StateScript;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Branches on the character after '&lt;!'. Anything unexpected returns to StateBase with
        /// Ready. That switch alone makes StopReading end the call, and the characters gathered so
        /// far, such as '&lt;!x', come out as text, because valuestate still holds sbase from the
        /// StateBase call that saw '&lt;'.
        /// </summary>
        private StateResult StateCommCdata(char c)
        {
            currentStateIsStateBase = false;
            if (c == '-')
                currentState = StateComment1;
            else if (c == '[')
                currentState = StateCDATA;
            else if (c == 'D' || c == 'd')
                currentState = StateDTD;
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;

            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// Handles the whole declaration in one call by pulling further characters straight from
        /// ReadFromStream. openbracket counts the opening '&lt;' as 1, adds every '&lt;' and
        /// subtracts every '&gt;' outside comments and outside quoted strings of '&lt;!ENTITY'
        /// declarations. For '&lt;!DOCTYPE a [&lt;!ELEMENT a ANY&gt;]&gt;' it rises to 2 at
        /// '&lt;!ELEMENT', falls to 1 at its '&gt;' and reaches 0 at the final '&gt;'.
        /// </summary>
        private StateResult StateDTD(char c)
        {
            valuestate = RentaZoXmlReaderStates.sdtd;
            buildingvalue.Append(c);
            safebuffer.Append(c);
            int openbracket = 1;
            bool isentity = false;
            bool isstring = false;
            bool isComment = false;

            while (openbracket > 0 && !EOF)
            {
                c = (char)(ReadFromStream());
                buildingvalue.Append(c);
                safebuffer.Append(c);

                // '<!ENTITY' is compared case-insensitively with the last eight buffered
                // characters. From there to the entity's '>' a double quote toggles string mode,
                // so '<' or '>' inside an entity value leave the count alone.
                if (buildingvalue.Length >= "<!ENTITY".Length)
                {
                    if (getEndOfStringBuilderForLength(buildingvalue, "<!ENTITY".Length).ToUpperInvariant().CompareTo("<!ENTITY") == 0)
                    {
                        isentity = true;
                    }
                }

                if ((c == '\"') && isentity)
                {
                    isstring = !isstring;
                }

                // The '<' of '<!--' is counted before the comment is recognised, and the '>' of
                // '-->' is counted after isComment turns off, so the pair cancels and anything in
                // between is ignored.
                if (!isComment && buildingvalue.Length >= "<!--".Length)
                {
                    if (getEndOfStringBuilderForLength(buildingvalue, "<!--".Length).CompareTo("<!--") == 0)
                    {
                        isComment = true;
                    }
                }

                if (isComment)
                {
                    if (getEndOfStringBuilderForLength(buildingvalue, "-->".Length).CompareTo("-->") == 0)
                    {
                        isComment = false;
                    }
                }

                if ((c == '<') && (!isstring) && (!isComment))
                {
                    openbracket++;
                }

                if ((c == '>') && (!isstring) && (!isComment))
                {
                    openbracket--;
                    isentity = false;
                }
            }
            
            currentState = StateBase;
            currentStateIsStateBase = true;
            // Input ended before the brackets balanced, so the declaration falls back to text
            // through Read's EndError handling.
            if (EOF && openbracket > 0) 
                return StateResult.EndError;
            else 
                return StateResult.EndSuccess;
        }

        /// <summary>
        /// Returns the last length characters of sb in their original order. Callers ensure sb
        /// holds at least that many; the '--&gt;' test runs only after '&lt;!--' has matched, so
        /// four or more are present.
        /// </summary>
        private static string getEndOfStringBuilderForLength(StringBuilder sb, int length)
        {
            string lastFourChars = "";
            for (int i = 1; i <= length; i++)
            {
                lastFourChars = sb[sb.Length - i].ToString() + lastFourChars;
            }
            return lastFourChars;
        }

        /// <summary>
        /// Needs a second '-' after '&lt;!-'. Otherwise the characters gathered so far go out as
        /// text, as in StateCommCdata.
        /// </summary>
        private StateResult StateComment1(char c)
        {
            if (c == '-')
            {
                currentState = StateComment;
                currentStateIsStateBase = false;

            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;

            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// Comment body. valuestate becomes scomment only here, so a broken opener never reports a
        /// comment. A '-' may begin the closing '--&gt;'.
        /// </summary>
        private StateResult StateComment(char c)
        {
            valuestate = RentaZoXmlReaderStates.scomment;
            currentStateIsStateBase = false;
            if (c == '-')
            {
                currentState = StateComment3;

            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// After one '-': a second '-' may end the comment, anything else is body text.
        /// </summary>
        private StateResult StateComment3(char c)
        {
            currentStateIsStateBase = false;
            if (c == '-')
            {
                currentState = StateComment4;

            }
            else
            {
                currentState = StateComment;

            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// After '--': '&gt;' ends the comment, and further '-' keep waiting so that '---&gt;' also
        /// closes. Any other character returns to the body, so '--' may appear inside a comment.
        /// </summary>
        private StateResult StateComment4(char c)
        {
            buildingvalue.Append(c);
            safebuffer.Append(c);
            if (c == '>')
            {
                currentState = StateBase;
                currentStateIsStateBase = true;

                return StateResult.EndSuccess;
            }
            else if (c == '-')
            {
                currentState = StateComment4;
                currentStateIsStateBase = false;

                return StateResult.Ready;
            }
            else
            {
                currentState = StateComment;
                currentStateIsStateBase = false;

                return StateResult.Ready;
            }
        }

        /// <summary>
        /// After '&lt;![': 'C' starts matching 'CDATA[' one character per state. 'I' or 'E' lead
        /// toward '[if' and '[endif' only when HandleConditionalComments is set; otherwise
        /// currentState is left unchanged and the next character is tested here again.
        /// </summary>
        private StateResult StateCDATA(char c)
        {
            safebuffer.Append(c);
            if (c == 'C')
            {
                currentState = StateCDATAc;
                currentStateIsStateBase = false;
            }
            else if (c == 'I' || c == 'i')
            {
                if (handleConditionalComments)
                {
                    currentState = StateIFi;
                    currentStateIsStateBase = false;
                }
            }
            else if (c == 'E' || c == 'e')
            {
                if (handleConditionalComments)
                {
                    currentState = StateENDIFe;
                    currentStateIsStateBase = false;
                }
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// Each of the CDATA opener states accepts one fixed upper-case letter. Any other character
        /// returns to StateBase, and the opener read so far comes out as an sbase token.
        /// </summary>
        private StateResult StateCDATAc(char c)
        {
            safebuffer.Append(c);
            if (c == 'D')
            {
                currentState = StateCDATAcd;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcd(char c)
        {
            safebuffer.Append(c);
            if (c == 'A')
            {
                currentStateIsStateBase = false;
                currentState = StateCDATAcda;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcda(char c)
        {
            safebuffer.Append(c);
            if (c == 'T')
            {
                currentState = StateCDATAcdat;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcdat(char c)
        {
            safebuffer.Append(c);
            if (c == 'A')
            {
                currentState = StateCDATAcdata;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// The '[' completes '&lt;![CDATA[' and the section content begins.
        /// </summary>
        private StateResult StateCDATAcdata(char c)
        {
            safebuffer.Append(c);
            if (c == '[')
            {
                currentState = StateCDATAcdatai;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// Content. valuestate becomes scdata only here, so a partial opener never reports CDATA.
        /// </summary>
        private StateResult StateCDATAcdatai(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.scdata;
            currentStateIsStateBase = false;
            if (c == ']')
            {
                currentState = StateCDATAcdataii;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// After one ']': a second one may start ']]&gt;'.
        /// </summary>
        private StateResult StateCDATAcdataii(char c)
        {
            safebuffer.Append(c);
            currentStateIsStateBase = false;
            if (c == ']')
            {
                currentState = StateCDATAcdataiii;
            }
            else
            {
                currentState = StateCDATAcdatai;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// After ']]': '&gt;' ends the section by returning to StateBase with Ready, which lets
        /// StopReading end the call. Further ']' keep waiting, so '&lt;![CDATA[a]]]&gt;' ends at
        /// the last three characters with content 'a]'.
        /// </summary>
        private StateResult StateCDATAcdataiii(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            else
            {
                currentStateIsStateBase = false;
                if (c == ']')
                {
                    currentState = StateCDATAcdataiii;
                }
                else
                {
                    currentState = StateCDATAcdatai;
                }
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// '&lt;![i' continues only with 'f'. Case is ignored here but not in the CDATA opener.
        /// </summary>
        private StateResult StateIFi(char c)
        {
            safebuffer.Append(c);
            if (c == 'f' || c == 'F')
            {
                currentState = StateIFif;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);

            return StateResult.Ready;
        }

        /// <summary>
        /// Once '&lt;![if' is read, the token is a conditional comment; the condition is collected
        /// up to ']' followed by '&gt;'.
        /// </summary>
        private StateResult StateIFif(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.sconditionalcomment;
            currentStateIsStateBase = false;
            if (c == ']')
            {
                currentState = StateIFifi;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// As with CDATA, ']' repeats keep waiting and '&gt;' after ']' ends the token with Ready.
        /// </summary>
        private StateResult StateIFifi(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            else
            {
                currentStateIsStateBase = false;
                if (c == ']')
                {
                    currentState = StateIFifi;
                }
                else
                {
                    currentState = StateIFif;
                }
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// '&lt;![endif' is matched one letter per state, ignoring case; any mismatch returns the
        /// collected characters as text.
        /// </summary>
        private StateResult StateENDIFe(char c)
        {
            safebuffer.Append(c);

            if (c == 'n' || c == 'N')
            {
                currentState = StateENDIFen;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFen(char c)
        {
            safebuffer.Append(c);
            if (c == 'd' || c == 'D')
            {
                currentState = StateENDIFend;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFend(char c)
        {
            safebuffer.Append(c);
            if (c == 'i' || c == 'I')
            {
                currentState = StateENDIFendi;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFendi(char c)
        {
            safebuffer.Append(c);
            if (c == 'f' || c == 'F')
            {
                currentState = StateENDIFendif;
                currentStateIsStateBase = false;
            }
            else
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// After '&lt;![endif', characters are taken up to ']&gt;'. '&lt;![endif]&gt;' later yields
        /// the Value 'endif'.
        /// </summary>
        private StateResult StateENDIFendif(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.sconditionalcomment;
            currentStateIsStateBase = false;
            if (c == ']')
            {
                currentState = StateENDIFendifi;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFendifi(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
            }
            else
            {
                currentStateIsStateBase = false;
                if (c == ']')
                {
                    currentState = StateENDIFendifi;
                }
                else
                {
                    currentState = StateENDIFendif;
                }
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }
        #endregion



        #region BEGIN TAG STATE SPACE

        private StateResult State020(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.stag;
            currentInlineTag = null;
            if (Char.IsWhiteSpace(c))
            {
                currentState = State020;
                currentStateIsStateBase = false;
                safebuffer.Append(c);
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                tagBeginningColumn = column;
                tagBeginingLine = line;
                buildingvalue.Length = 0;
                currentState = State030;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameChar(c))
            {
                return StateResult.EndError;
            }
            else
            {
                tagBeginningColumn = column;
                tagBeginingLine = line;
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State100;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// After '&lt;/', leading whitespace is skipped, so '&lt;/ a&gt;' is still a closing tag,
        /// and the name must begin with a name-start character. A '&lt;' here, as in '&lt;/&lt;',
        /// is removed from safebuffer so that Read can restart a tag at it.
        /// </summary>
        private StateResult State030(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.stag;
            if (Char.IsWhiteSpace(c))
            {
                currentState = State030;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameStartChar(c))
            {
                if (c == '<')
                {
                    safebuffer = safebuffer.Remove(safebuffer.Length - 1, 1);
                }
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Append(c);
                currentState = State040;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Closing-tag name. Each exit creates the Close tag object before deciding, so that
        /// HandleError can look the name up in structuralTags. The tag gets no attributes because
        /// currentAttributes is cleared.
        /// </summary>
        private StateResult State040(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Close;
                return StateResult.EndSuccess;
            }
            else if (Char.IsWhiteSpace(c))
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Close;
                currentState = State050;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameChar(c))
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Close;
                return HandleError(c, false);
            }
            else
            {
                buildingvalue.Append(c);
                currentState = State040;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Only whitespace may follow a closing-tag name before '&gt;'. buildingvalue still holds
        /// the name, so the tag object is built again from it. '&lt;/a b&gt;' fails at 'b' and
        /// comes out as text.
        /// </summary>
        private StateResult State050(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State050;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else
            {
                if (c == '>')
                {
                    currentAttributes.Clear();
                    currentInlineTag = new RentaZoXmlITag();
                    currentInlineTag.Name = buildingvalue.ToString();
                    currentInlineTag.Type = RentaZoXmlITagType.Close;
                    return StateResult.EndSuccess;
                }
                else
                {
                    return HandleError(c, false);
                }
            }
        }

        /// <summary>
        /// Opening-tag name, collected in buildingvalue. The tag object is created when the name
        /// ends: whitespace leads to attributes, '/' to a self-closing tag, '&gt;' finishes it.
        /// '&lt;br/&gt;' gives an OpenClose tag 'br' through State120.
        /// </summary>
        private StateResult State100(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.stag;
            if (Char.IsWhiteSpace(c))
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                currentState = State110;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State120;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameChar(c))
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                return HandleError(c, false);
            }
            else
            {
                buildingvalue.Append(c);
                currentState = State100;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Reached only straight after the tag name, so buildingvalue still holds the name when
        /// '&gt;' or '/' rebuilds the tag object. An attribute name may begin with a name-start
        /// character, ';' or '?'.
        /// </summary>
        private StateResult State110(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State110;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                currentAttributes.Clear();
                currentInlineTag = new RentaZoXmlITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State120;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                return HandleError(c, false);
            }
            else
            {
                // The tag name is no longer needed in buildingvalue, since the tag object already
                // carries it; the buffer now collects the attribute name.
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State200;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// After '/' in an opening tag, only whitespace and then '&gt;' are accepted. '&lt;a /
        /// &gt;' is self-closing, while '&lt;a/b&gt;' fails unless 'a' is structural.
        /// </summary>
        private StateResult State120(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State120;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else
            {
                return HandleError(c, false);
            }
        }

        /// <summary>
        /// Attribute name. Every way out adds the attribute to currentAttributes. On '/', '&gt;' or
        /// an invalid character its Value is explicitly null, so '&lt;input disabled&gt;' gives
        /// 'disabled' with a null Value; after whitespace, State210 decides.
        /// </summary>
        private StateResult State200(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                RentaZoXmlAttr tmp = new RentaZoXmlAttr();
                tmp.Name = buildingvalue.ToString();
                currentAttributes.Add(tmp);
                currentState = State210;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '=')
            {
                RentaZoXmlAttr tmp = new RentaZoXmlAttr();
                tmp.Name = buildingvalue.ToString();
                currentAttributes.Add(tmp);
                currentState = State220;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                RentaZoXmlAttr tmp = new RentaZoXmlAttr();
                tmp.Name = buildingvalue.ToString();
                currentAttributes.Add(tmp);
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State250;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                RentaZoXmlAttr tmp = new RentaZoXmlAttr();
                tmp.Name = buildingvalue.ToString();
                currentAttributes.Add(tmp);
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                currentStateIsStateBase = false;
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameChar(c))
            {
                RentaZoXmlAttr tmp = new RentaZoXmlAttr();
                tmp.Name = buildingvalue.ToString();
                currentAttributes.Add(tmp);
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                return HandleError(c, true);
            }
            else
            {
                buildingvalue.Append(c);
                currentState = State200;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// After an attribute name and whitespace. '=' still introduces the value, as in 'a = "1"'.
        /// Another name means the previous attribute had no value, so its Value becomes null before
        /// the new name starts.
        /// </summary>
        private StateResult State210(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State210;

                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '=')
            {
                currentState = State220;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (IsValidNameStartChar(c) || c == ';' || c == '?')
            {
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State200;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State250;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                currentStateIsStateBase = false;
                return StateResult.EndSuccess;
            }
            else
            {
                return HandleError(c, false);
            }
        }

        /// <summary>
        /// After '='. A quote starts a quoted value. '&gt;' straight away stores an empty string,
        /// which keeps 'a=' (empty) apart from a bare 'a' (null). '/' and any other character start
        /// an unquoted value: the IncorrectlySeparatedAttribute resource text is formatted with the
        /// attribute name, tag name, line and column and added to errorlog, where Error shows it
        /// until the next Read, while parsing continues.
        /// </summary>
        private StateResult State220(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State220;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '\'' || c == '\"')
            {
                currentAttrQuote = c;
                buildingvalue.Length = 0;
                currentState = State230;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = "";
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                //"style=/>"
                buildingvalue.Length = 0;
                currentState = State222;
                currentStateIsStateBase = false;
                errormessage = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.IncorrectlySeparatedAttribute");
                erroratts = new String[4];
                erroratts[0] = currentAttributes[currentAttributes.Count - 1].Name;
                erroratts[1] = currentInlineTag.Name;
                erroratts[2] = line.ToString();
                erroratts[3] = column.ToString();
                errormessage = String.Format(errormessage, erroratts);
                errorlog.AppendLine(errormessage);
                errorlog.AppendLine();
                return StateResult.Ready;
            }
            else if (c == '<')
            {
                return HandleError(c, true);
            }
            else
            {
                buildingvalue.Length = 0;

                errormessage = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.IncorrectlySeparatedAttribute");
                erroratts = new String[4];
                erroratts[0] = currentAttributes[currentAttributes.Count - 1].Name;
                erroratts[1] = currentInlineTag.Name;
                erroratts[2] = line.ToString();
                erroratts[3] = column.ToString();
                errormessage = String.Format(errormessage, erroratts);
                errorlog.AppendLine(errormessage);
                errorlog.AppendLine();

                buildingvalue.Append(c);
                currentState = State223;
                currentStateIsStateBase = false;
                return StateResult.Ready;

            }
        }

        /// <summary>
        /// A '/' was just seen at the start of or inside an unquoted value and is not yet in
        /// buildingvalue. '&gt;' means it closed the tag: 'a=b/&gt;' gives a='b' on an OpenClose
        /// tag, and 'a=/&gt;' gives a=''. A second '/' is stored because only the last one can
        /// close the tag ('a=b//&gt;' gives 'b/'). Any other character means the '/' belonged to
        /// the value, so 'a=b/c&gt;' gives 'b/c'.
        /// </summary>
        private StateResult State222(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State222WS;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else if (c == '<')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                buildingvalue.Length = 0;
                return HandleError(c, false);
            }
            else if (c == '/')
            {
                buildingvalue.Append(c);
                currentState = State222;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else
            {
                buildingvalue.Append('/');
                buildingvalue.Append(c);
                currentState = State223;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// '/' followed by whitespace. '&gt;' still makes the tag self-closing with the value
        /// before the '/'. A new attribute name means the '/' was part of the value: 'a=b/ c'
        /// stores 'b/' and starts attribute 'c'.
        /// </summary>
        private StateResult State222WS(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State222WS;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State250;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                buildingvalue.Length = 0;
                return HandleError(c, false);
            }
            else
            {
                buildingvalue.Append('/');
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State200;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Unquoted value characters. Whitespace stores the value and moves to State260, '&gt;'
        /// stores it and ends the tag, and '/' defers the decision to State222.
        /// </summary>
        private StateResult State223(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                currentState = State222;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '<')
            {
                return HandleError(c, true);
            }
            else if (Char.IsWhiteSpace(c))
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentState = State260;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else
            {
                buildingvalue.Append(c);
                return StateResult.Ready;
            }


        }

        /// <summary>
        /// Quoted value. Only the opening quote character closes it, so "it's" inside double quotes
        /// keeps the apostrophe.
        /// </summary>
        private StateResult State230(char c)
        {
            safebuffer.Append(c);
            if (c == currentAttrQuote)
            {
                bool nottinstr = true;
                // Applies only when more than one script marker is configured, and looks for the
                // literal '<%' and '%>'. A quote is taken as value text while the last '<%' lies
                // after the last '%>': for the value so far 'x<%=a', '<%' is at 1 and '%>' at -1,
                // so 1 > -1 keeps reading. Without any '<%' both are -1 and the quote closes the
                // value.
                if (AcceptCrazyASPAttributes)
                {
                    //Accept sublime expressions like this:
                    //<input onmousedown="document.all['pager<%=rnd%>'].SetTabs(this.nextSibling); this.target = document.all['o<%=rnd%>'];" nextSibling / >
                    string test = buildingvalue.ToString();
                    int start = test.LastIndexOf("<%");
                    int end = test.LastIndexOf("%>");
                    if (start > end)
                    {
                        nottinstr = false;
                    }
                }

                if (nottinstr)
                {
                    // buildingvalue is not cleared here; State240 or State260 resets it before the
                    // next attribute name.
                    currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                    currentState = State240;
                    currentStateIsStateBase = false;
                    return StateResult.Ready;
                }
            }
            buildingvalue.Append(c);
            currentState = State230;
            currentStateIsStateBase = false;
            return StateResult.Ready;
        }

        /// <summary>
        /// Directly after a closing quote, an attribute name may follow without whitespace, as in
        /// 'a="1"b="2"'.
        /// </summary>
        private StateResult State240(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State260;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State250;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                return HandleError(c, false);
            }
            else
            {
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State200;
                currentStateIsStateBase = false;

                return StateResult.Ready;
            }
        }

        /// <summary>
        /// After a self-closing '/', only whitespace and then '&gt;' are accepted.
        /// </summary>
        private StateResult State250(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State250;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else
            {
                return HandleError(c, false);
            }
        }

        /// <summary>
        /// Whitespace after a value: the same choices as State240.
        /// </summary>
        private StateResult State260(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = State260;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = State250;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                return HandleError(c, false);
            }
            else
            {
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = State200;
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Recovery for a structural opening tag. Every character up to '&gt;', including '&lt;',
        /// is swallowed into the tag source, and the tag becomes OpenClose only if a '/' is
        /// followed by '&gt;' or by whitespace and then '&gt;'.
        /// </summary>
        private StateResult StateErrorInStructuralTagOpen(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                currentState = StateErrorInStructuralTagOpenClose;
                return StateResult.Ready;
            }
            else
            {
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Any character other than whitespace or '/' after the '/' turns the tag back into Open
        /// and returns to the previous recovery state.
        /// </summary>
        private StateResult StateErrorInStructuralTagOpenClose(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                return StateResult.EndSuccess;
            }
            else if (!Char.IsWhiteSpace(c) && c != '/')
            {
                currentInlineTag.Type = RentaZoXmlITagType.Open;
                currentState = StateErrorInStructuralTagOpen;
                return StateResult.Ready;
            }
            else
            {
                currentInlineTag.Type = RentaZoXmlITagType.OpenClose;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Recovery when the tag was already self-closing or the error character was '/'. The type
        /// stays as it was at the error, and everything up to '&gt;' is swallowed.
        /// </summary>
        private StateResult StateErrorInStructuralTagWasOpenCloseAtError(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else
            {
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// Recovery for a structural closing tag: characters are swallowed until '&gt;'.
        /// </summary>
        private StateResult StateErrorInStructuralTagClose(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else
            {
                return StateResult.Ready;
            }
        }
        /// <summary>
        /// Chooses between giving up and recovering. A non-structural tag returns EndError so Read
        /// gives back the raw text, with a trailing '&lt;' first removed so it can begin the next
        /// tag. A structural tag switches to a recovery state chosen from its type and returns
        /// Ready, so the tag is still reported when '&gt;' arrives. With 'div' structural, '&lt;div
        /// a&lt;b&gt;' is reported as an Open tag 'div' with no attributes and FullValue '&lt;div
        /// a&lt;b&gt;'.
        /// </summary>
        private StateResult HandleError(char c, bool isErrorInAttribute)
        {
            if (!IsCurrentTagStructural())
            {
                if (c == '<')
                {
                    safebuffer = safebuffer.Remove(safebuffer.Length - 1, 1);
                }
                return StateResult.EndError;
            }
            if ((currentInlineTag.Type == RentaZoXmlITagType.OpenClose) || (currentInlineTag.Type == RentaZoXmlITagType.Open && c == '/'))
            {
                currentState = StateErrorInStructuralTagWasOpenCloseAtError;
            }
            else if (currentInlineTag.Type == RentaZoXmlITagType.Open)
            {
                currentState = StateErrorInStructuralTagOpen;
            }
            else
            {
                currentState = StateErrorInStructuralTagClose;
            }
            // The attribute added just before the error is dropped, so a recovered tag keeps only
            // its fully parsed attributes.
            if (isErrorInAttribute)
            {
                currentAttributes.Remove(currentAttributes[currentAttributes.Count - 1]);
            }
            return StateResult.Ready;
        }
        /// <summary>
        /// Null structuralTags means no tag is structural. In case-insensitive mode both sides are
        /// lower-cased with the invariant culture before comparing.
        /// </summary>
        private bool IsCurrentTagStructural()
        {
            if (structuralTags == null)
            {
                return false;
            }
            if (handleNamesCaseInsensitive)
            {
                if (structuralTags.Select(x => x.ToLowerInvariant()).Contains(currentInlineTag.Name.ToLowerInvariant()))
                {
                    return true;
                }
            }
            else
            {
                if (structuralTags.Contains(currentInlineTag.Name))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Converts the finished token into the public results according to valuestate, then
        /// empties safebuffer for the next call.
        /// </summary>
        private void UpdateStateVariables()
        {
            // The previous call may have set name or value to null, so each one is either emptied
            // or created again before use.
            if (fullvalue != null)
            {
                fullvalue.Remove(0, fullvalue.Length);
            }
            else
            {
                fullvalue = new StringBuilder();
            }
            if (name != null)
            {
                name.Remove(0, name.Length);
            }
            else
            {
                name = new StringBuilder();
            }
            if (value != null)
            {
                value.Remove(0, value.Length);
            }
            else
            {
                value = new StringBuilder();
            }
            switch (valuestate)
            {
                // Text has no name; Value equals FullValue.
                case RentaZoXmlReaderStates.sbase:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    value.Append(buildingvalue);
                    break;
                case RentaZoXmlReaderStates.sentity:
                    fullvalue.Append(buildingvalue);
                    // Drops '&' and ';': "&amp;" gives "amp".
                    if (buildingvalue.Length >= 2)
                    {
                        name.Append(buildingvalue.ToString().Substring(1, buildingvalue.Length - 2));
                        value.Append(buildingvalue.ToString().Substring(1, buildingvalue.Length - 2));
                    }
                    break;
                // Scripts and DTDs fill only FullValue.
                case RentaZoXmlReaderStates.sscript:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    value = null;
                    break;
                case RentaZoXmlReaderStates.sdtd:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    value = null;
                    break;
                // Cuts the four characters of '<!--' and the three of '-->', seven in all:
                // '<!--ab-->' has length 9, and Substring(4, 2) gives 'ab'.
                case RentaZoXmlReaderStates.scomment:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    if (buildingvalue.Length >= 7)
                    {
                        value.Append(buildingvalue.ToString().Substring(4, buildingvalue.Length - 7));
                    }
                    break;
                // Cuts '<![' at the front and ']>' at the end, five characters in all: '<![if x]>'
                // has length 9, and Substring(3, 4) gives 'if x'.
                case RentaZoXmlReaderStates.sconditionalcomment:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    if (buildingvalue.Length >= 5)
                    {
                        value.Append(buildingvalue.ToString().Substring(3, buildingvalue.Length - 5));
                    }
                    break;
                // Cuts the nine characters of '<![CDATA[' and the three of ']]>': '<![CDATA[ab]]>'
                // has length 14, and Substring(9, 2) gives 'ab'.
                case RentaZoXmlReaderStates.scdata:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    if (buildingvalue.Length >= 12)
                    {
                        value.Append(buildingvalue.ToString().Substring(9, buildingvalue.Length - 12));
                    }
                    break;
                // fullvalue comes from safebuffer because by now buildingvalue holds only the last
                // name or value fragment, not the whole tag.
                case RentaZoXmlReaderStates.stag:
                    fullvalue.Append(safebuffer.ToString());
                    name.Append(currentInlineTag.Name);
                    value = null;
                    break;
                default:
                    // Reached only if valuestate holds a value none of the cases above covers.
                    throw new Exception("Illegal valuestate value.");
            }

            IsXmlDeclaration = false;
            // Only a script token met before any token containing non-whitespace can be a
            // declaration. '<?xml version="1.0"?>' with '<?' and '?>' removed and trimmed starts
            // with 'xml', compared case-insensitively. A leading whitespace-only text token does
            // not spoil this, because firstNonWsFound is set only below, after this test.
            if (!firstNonWsFound && valuestate == RentaZoXmlReaderStates.sscript)
            {
                //XML declaration!
                string declaration = this.FullValue.Replace("<?","").Replace("?>","").Trim();
                IsXmlDeclaration = (declaration.Length < 3) ? false : (declaration.Substring(0, 3).ToLowerInvariant() == "xml");
            }

            //Is the current state NON-WS state?
            if (!firstNonWsFound && fullvalue.Length - this.FullValue.TrimStart().Length < fullvalue.Length)
            {
                // The difference is below fullvalue.Length exactly when TrimStart leaves
                // something, that is, when the token has non-whitespace. For ' \n' it is 2 - 0 =
                // 2, not below 2, so the flag stays false.
                firstNonWsFound = true;
            }


            // Emptied here as well as at the start of Read, so the next call begins without
            // leftovers from this tag.
            safebuffer.Length = 0;
        }

        /// <summary>
        /// Set once and never cleared, so IsXmlDeclaration can only become true for a token near
        /// the start of the input.
        /// </summary>
        private bool firstNonWsFound = false;

        /// <summary>
        /// Decides from three snapshots of the StateBase flag whether the token is complete: at the
        /// start of Read, after its first character, and now. Text that began in StateBase ends
        /// when the machine leaves it. Markup entered on the first character ends when the machine
        /// returns to StateBase. A call that began inside markup ends as soon as StateBase is
        /// reached.
        /// </summary>
        private bool StopReading(bool startingstateIsStateBase, bool afteroneroundIsStateBase)
        {
            if (startingstateIsStateBase && afteroneroundIsStateBase && !currentStateIsStateBase)
            {
                return true;
            }
            else if (startingstateIsStateBase && !afteroneroundIsStateBase && currentStateIsStateBase)
            {
                return true;
            }
            else if (!startingstateIsStateBase && currentStateIsStateBase)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Is this the end of the XML document?
        /// </summary>
        public bool EOF
        {
            // Both the stream and the CR lookahead must be used up; with no stream this is true.
            get
            {
                if (orig == null)
                {
                    return true;
                }
                else
                {
                    return (orig.EndOfStream && peekChar < 0);
                }
            }
        }

        /// <summary>
        /// Is the XmlReader currently valid?
        /// </summary>
        public bool Valid
        {
            get
            {
                return valid;
            }
        }
        /// <summary>
        /// The state of the document.
        /// </summary>
        public RentaZoXmlReaderStates State
        {
            get
            {
                return valuestate;
            }
        }
        /// <summary>
        /// The value of the document as a concatenation of BMP.Value if there are no errors.
        /// </summary>
        public string FullValue
        {
            get
            {
                return fullvalue.ToString();
            }
        }
        /// <summary>
        /// Name of the tag. Only filled when the state is sTag. Comint of Attr.Name.
        /// </summary>
        public string Name
        {
            get
            {
                return name.ToString();
            }
        }
        /// <summary>
        /// Value of the state. xml:BMP.Value, sentity:BMP.Value without & and ;, scomment:BMP.Value without <!-- and -->, stag:BMP.Value concatenated with Attr.Name+Attr.Value.
        /// </summary>
        public string Value
        {
            get
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// The state before the last read.
        /// </summary>
        public RentaZoXmlReaderStates LastState
        {
            get
            {
                return lastState;
            }
        }

        /// <summary>
        /// The type of the last tag read before the current state.
        /// </summary>
        public RentaZoXmlITagType LastTagType
        {
            get
            {
                return lastTagType;
            }
        }

        /// <summary>
        /// The name of the last tag read before the current state.
        /// </summary>
        public string LastTagName
        {
            get
            {
                return lasttagname;
            }
        }

        /// <summary>
        /// The state following the current one (only available if next state info was required).
        /// </summary>
        public RentaZoXmlReaderStates NextState
        {
            // Without look-ahead this reports sbase.
            get
            {
                if (nextStateReader == null)
                {
                    return RentaZoXmlReaderStates.sbase;
                }
                return nextStateReader.State;
            }
        }

        /// <summary>
        /// The full value of the state following the current one.
        /// </summary>
        public string NextTagValue
        {
            get
            {
                if (nextStateReader == null)
                {
                    return null;
                }
                return nextStateReader.FullValue;
            }
        }

        /// <summary>
        /// The name of the following tag, NULL if the following state is not a tag.
        /// </summary>
        public string NextTagName
        {
            get
            {
                if (nextStateReader == null)
                {
                    return null;
                }
                if (nextStateReader.State != RentaZoXmlReaderStates.stag)
                {
                    return null;
                }
                return nextStateReader.Tag.Name;
            }
        }

        /// <summary>
        /// The type of the following tag.
        /// </summary>
        public RentaZoXmlITagType NextTagType
        {
            get
            {
                // Defaults to OpenClose when there is no look-ahead or its current token has no
                // tag object.
                if (nextStateReader != null && nextStateReader.Tag != null)
                {
                    return nextStateReader.Tag.Type;
                }
                return RentaZoXmlITagType.OpenClose;
            }
        }

        /// <summary>
        /// Closes the look-ahead first and then its own stream; errors from closing the stream are
        /// ignored.
        /// </summary>
        public void Close()
        {
            if (nextStateReader != null)
            {
                nextStateReader.Close();
            }
            try
            {
                if (orig != null) orig.Close();
            }
            catch
            {
            }
        }
        ~RentaZoXmlReader()
        {
            // Close is called from the finalizer as well as from Dispose, so a reader that is
            // never disposed still releases its streams when it is collected.
            Close();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The actual tag (only available if the state is stag).
        /// </summary>
        public RentaZoXmlITag Tag
        {
            // Every access calls Clone on currentInlineTag. Read clears the field only when markup
            // fails, so outside stag tokens it can still hold the last tag; check State before
            // relying on it.
            get
            {
                if (currentInlineTag == null)
                {
                    return null;
                }
                else
                {
                    RentaZoXmlITag rv = currentInlineTag.Clone();
                    return rv;
                }
            }
        }

        /// <summary>
        /// Characters for delimiting scripts (e.g.: '?' ASP etc...), if no characters are in the collection the parameter is treated as non-script.
        /// </summary>
        public char[] ScriptMarkerCharacters
        {
            get
            {
                return scriptMarkerCharacters.ToArray();
            }
            // Replaces the whole list and copies it to the look-ahead. An empty array means no '<'
            // sequence opens a script, so '<?' goes through the tag-name rules instead. More than
            // one marker also enables the '<%' handling in State230.
            set
            {
                scriptMarkerCharacters.Clear();
                scriptMarkerCharacters.AddRange(value);

                //Set the script marker characters correctly in the next state reader.
                if (nextStateReader != null)
                {
                    nextStateReader.ScriptMarkerCharacters = this.ScriptMarkerCharacters;
                }
            }
        }
        /// <summary>
        /// Decides how the reader handles invalid script end tags (e.g.: </ scriptTagName > ). If it is true the reader will handle it as an html code and won't change the behaviour of the current script.
        /// </summary>
        public bool TreatScriptTagsAsHtml
        {
            get
            {
                return treatScriptTagsAsHtml;
            }
            set
            {
                // Copied to the look-ahead so that both readers split the input the same way and
                // stay one token apart.
                treatScriptTagsAsHtml = value;

                //Set the script tag handling mode correctly in the next state reader.
                if (nextStateReader != null)
                {
                    nextStateReader.TreatScriptTagsAsHtml = value;
                }
            }
        }
        /// <summary>
        /// TRUE if the reader is allowed to read scripts without ending at the end of the XML document. 
        /// It is useful if reading eg.:"<?php
        /// Any PHP code....
        /// (no ?>)"
        /// </summary>
        public bool AllowUnfinishedProcessingInstructionsAtAndOfFile
        {
            get
            {
                return allowUnfinishedProcessingInstructionsAtAndOfFile;
            }
            set
            {
                // Copied to the look-ahead for the same reason; it matters only when input ends
                // inside StateScript.
                allowUnfinishedProcessingInstructionsAtAndOfFile = value;

                //Set the AllowUnfinishedProcessingInstructionsAtAndOfFile property correctly in the next state reader.
                if (nextStateReader != null)
                {
                    nextStateReader.AllowUnfinishedProcessingInstructionsAtAndOfFile = value;
                }
            }
        }

        /// <summary>
        /// TRUE if more than one script marker character is specified.
        /// </summary>
        private bool AcceptCrazyASPAttributes
        {
            get
            {
                // Quotes inside '<%' blocks in attribute values are handled specially only when
                // more than one marker is set.
                return (scriptMarkerCharacters.Count > 1);
            }
        }
        /// <summary>
        /// TRUE if conditional comments (&lt;![if ...]&gt; and &lt;![endif]&gt;) are recognized.
        /// </summary>
        public bool HandleConditionalComments
        {
            get
            {
                return handleConditionalComments;
            }
            set
            {
                // Copied to the look-ahead; only StateCDATA consults it.
                handleConditionalComments = value;

                //Set the conditional comment handling mode correctly in the next state reader.
                if (nextStateReader != null)
                {
                    nextStateReader.HandleConditionalComments = value;
                }
            }
        }

        #region USEFUL FUNCTIONS

        /// <summary>
        /// Determines the encoding of a specified file.
        /// </summary>
        /// <param name="filename">The desired file.</param>
        /// <param name="useUTF8asDefault">TRUE if UTF-8 should be treated by default if the right encoding is not determined.</param>
        /// <returns>IEncoding string if the file was determined properly. NULL if it was not.</returns>
        public static string DetermineEncoding(string filename, bool useUTF8asDefault)
        {
            //Try with ASCII.
            string enc = DetermineEncoding(filename, Encoding.ASCII);
            // The trials run in a fixed order, and the first one that finds an encoding attribute
            // in a leading script token wins. The result is the declared name, not the name of the
            // encoding used for the trial. Only the UTF-16 and UTF-32 trials consult the byte
            // order mark.
            if (enc != null) return enc;
            //Try with UTF-7.
            enc = DetermineEncoding(filename, Encoding.UTF7);
            if (enc != null) return enc;
            //Try with UTF-8.
            enc = DetermineEncoding(filename, Encoding.UTF8);
            if (enc != null) return enc;
            //Try with UTF-16 LE
            enc = DetermineEncoding(filename, Encoding.Unicode);
            // The declared name may be replaced by the name DetermineEncodingByBOM gives, when
            // both belong to the same family.
            if (enc != null) return determineEncodingByBOMifItsBetter(filename, enc);
            //Try with UTF-16 BE
            enc = DetermineEncoding(filename, Encoding.BigEndianUnicode);
            if (enc != null) return determineEncodingByBOMifItsBetter(filename, enc);
            //Try with UTF-32
            enc = DetermineEncoding(filename, Encoding.UTF32);
            if (enc != null) return determineEncodingByBOMifItsBetter(filename, enc);
            // No trial found a declaration, so the UTF-8 body name is returned only when the
            // caller asked for a default.
            if (useUTF8asDefault) return Encoding.UTF8.BodyName;
            return null;
        }

        /// <summary>
        /// Determines the encoding of a specified stream by its BOM and it's internal encoding 
        /// attribute strings.
        /// </summary>
        /// <param name="stream">The stream whose encoding we would like to know.</param>
        /// <param name="useUTF8asDefault">TRUE: return UTF8 if the other methods do not gives results.</param>
        /// <returns></returns>
        public static string DetermineEncoding(Stream stream, bool useUTF8asDefault)
        {
            //Try with ASCII.
            string enc = DetermineEncoding(stream, Encoding.ASCII);
            // Same order as the file version; each trial seeks back to the start if the stream
            // allows it.
            if (enc != null) return enc;
            //Try with UTF-7.
            enc = DetermineEncoding(stream, Encoding.UTF7);
            if (enc != null) return enc;
            //Try with UTF-8.
            enc = DetermineEncoding(stream, Encoding.UTF8);
            if (enc != null) return enc;
            //Try with UTF-16 LE
            enc = DetermineEncoding(stream, Encoding.Unicode);
            if (enc != null) return determineEncodingByBOMifItsBetter(null, enc, stream);
            //Try with UTF-16 BE
            enc = DetermineEncoding(stream, Encoding.BigEndianUnicode);
            if (enc != null) return determineEncodingByBOMifItsBetter(null, enc, stream);
            //Try with UTF-32
            enc = DetermineEncoding(stream, Encoding.UTF32);
            if (enc != null) return determineEncodingByBOMifItsBetter(null, enc, stream);
            if (useUTF8asDefault) return Encoding.UTF8.BodyName;
            return null;
        }

        /// <summary>
        /// Prefers the byte-order-mark name only when it belongs to the same family as the declared
        /// one, compared on the first six characters in upper case. A declared 'utf-16' combined
        /// with a mark name starting 'UTF-16' returns the mark name; a declared 'utf-8', a mark
        /// from the other family, or no mark leaves the declaration. Declarations shorter than six
        /// characters are returned unchanged.
        /// </summary>
        private static string determineEncodingByBOMifItsBetter(string filename, string determinedEncoding, Stream stream = null)
        {
            string bomEncoding = (filename != null ? DetermineEncodingByBOM(filename) : DetermineEncodingByBOM(stream));
            if (bomEncoding == null)
            {
                return determinedEncoding;
            }
            else
            {
                if (determinedEncoding.Length < 6)
                {
                    return determinedEncoding;
                }
                switch (determinedEncoding.ToUpperInvariant().Substring(0, 6))
                {
                    case "UTF-16":
                        if (bomEncoding.ToUpperInvariant().StartsWith("UTF-16"))
                        {
                            return bomEncoding;
                        }
                        else
                        {
                            return determinedEncoding;
                        }
                    case "UTF-32":
                        if (bomEncoding.ToUpperInvariant().StartsWith("UTF-32"))
                        {
                            return bomEncoding;
                        }
                        else
                        {
                            return determinedEncoding;
                        }
                    default:
                        return determinedEncoding;
                }
            }
        }

        /// <summary>
        /// Determines the encoding of a specified file by the given encoding.
        /// </summary>
        /// <param name="filepath">The path of the file.</param>
        /// <param name="enc">The encoding of the file.</param>
        /// <returns>NULL if it is not a text file at all. IEncoding.Default.BodyName if the encoding is not determined.</returns>
        internal static string DetermineEncoding(string filepath, Encoding enc)
        {
            // The reader has no look-ahead. A file that cannot be opened gives an invalid reader
            // and therefore null.
            using (RentaZoXmlReader reader = new RentaZoXmlReader(filepath, enc, false))
            {
                return DetermineEncoding_Internal(reader);
            }
        }
        /// <summary>
        /// Determines the encoding of a specified file by the given encoding.
        /// </summary>
        /// <param name="stream">The stream whose encoding we would like to know.</param>
        /// <param name="enc">The encoding of the file.</param>
        internal static string DetermineEncoding(Stream stream, Encoding enc)
        {
            // A stream that cannot seek is read from wherever the previous trial stopped.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            // leaveOpen is true so that disposing the reader leaves the caller's stream usable for
            // the next trial.
            using (RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream, enc, false, 1024, true)))
            {
                return DetermineEncoding_Internal(reader);
            }
        }
        /// <summary>
        /// Skips text tokens until the first other token, and searches only a script token for
        /// 'encoding'. Any other first markup, a missing attribute, a single text run that reaches
        /// the 1500-character cap of Read, or any exception gives null.
        /// </summary>
        private static string DetermineEncoding_Internal(RentaZoXmlReader reader)
        {
            using (reader)
            {
                if (!reader.Valid)
                {
                    return null;
                }
                try
                {
                    while ((reader.State == RentaZoXmlReaderStates.sbase || reader.State == RentaZoXmlReaderStates.sscript) && !reader.EOF)
                    {
                        if (reader.State == RentaZoXmlReaderStates.sscript)
                        {
                            string decl = reader.FullValue.ToString();
                            // 'encoding' is matched case-sensitively, and its first occurrence in
                            // the token is used.
                            int encpos = decl.IndexOf("encoding");
                            if (encpos < 0)
                            {
                                return null;
                            }
                            // For '<?xml version="1.0" encoding="UTF-8"?>' the rest after
                            // 'encoding' is '="UTF-8"?>'. After the '=' is stripped, the opening
                            // quote selects the quoted branch, which gives 'UTF-8'.
                            decl = decl.Remove(0, encpos + 8);
                            decl = decl.Trim();
                            if (decl[0] != '=')
                            {
                                return null;
                            }
                            decl = decl.Remove(0, 1);
                            decl = decl.Trim();
                            if (decl.Length == 0)
                            {
                                return null;
                            }
                            string rv = "";
                            if (decl[0] == '\'' || decl[0] == '\"')
                            {
                                char endc = decl[0];
                                for (int i = 1; i < decl.Length; i++)
                                {
                                    if (decl[i] == endc) break;
                                    rv += decl[i].ToString();
                                }
                            }
                            else
                            {
                                // An unquoted value ends at whitespace or '?', so
                                // 'encoding=utf-8?>' gives 'utf-8'.
                                for (int i = 0; i < decl.Length; i++)
                                {
                                    if (Char.IsWhiteSpace(decl[i]) || decl[i] == '?') break;
                                    rv += decl[i].ToString();
                                }
                            }
                            return rv;
                        }
                        else
                        {

                            if (!reader.Read(1500))
                            {
                                return null;
                            }
                        }
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Determines the DTD name in an XML stream. Available only for external DTDs!
        /// </summary>
        /// <param name="stream">The stream that should be checked.</param>
        /// <returns>NULL if the DTD name could not be determined. Otherwise returns the name without the extension.</returns>
        public static string GetDTDName(Stream stream)
        {
            //Try with ASCII.
            string enc = GetDTDName(stream, Encoding.ASCII);
            // Tries encodings in order; the first name found wins.
            if (enc != null) return enc;
            //Try with UTF-7.
            enc = GetDTDName(stream, Encoding.UTF7);
            if (enc != null) return enc;
            //Try with UTF-8.
            enc = GetDTDName(stream, Encoding.UTF8);
            if (enc != null) return enc;
            //Try with UTF-16 LE
            enc = GetDTDName(stream, Encoding.Unicode);
            if (enc != null) return enc;
            //Try with UTF-16 BE
            enc = GetDTDName(stream, Encoding.BigEndianUnicode);
            if (enc != null) return enc;
            //Try with UTF-32
            enc = GetDTDName(stream, Encoding.UTF32);
            if (enc != null) return enc;
            return null;
        }

        /// <summary>
        /// Determines the DTD name in an XML stream read with the given encoding. Available only for external DTDs!
        /// </summary>
        /// <param name="stream">The stream that should be checked.</param>
        /// <param name="enc">The encoding used to read the stream.</param>
        /// <returns>NULL if the DTD name could not be determined. Otherwise returns the name without the extension.</returns>
        public static string GetDTDName(Stream stream, Encoding enc)
        {
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            using (RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream, enc, false, 1024, true)))
            {
                if (!reader.Valid)
                {
                    return null;
                }
                try
                {
                    // Reads tokens until the first tag, examining only a DTD token met before it.
                    // The text is upper-cased first, so any name found comes back in upper case.
                    while (reader.State != RentaZoXmlReaderStates.stag && !reader.EOF)
                    {
                        if (reader.State == RentaZoXmlReaderStates.sdtd)
                        {
                            string dtd = reader.FullValue.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                            int start = dtd.IndexOf("<!DOCTYPE");
                            if (start < 0)
                            {
                                return null;
                            }
                            int publ = dtd.IndexOf("PUBLIC");
                            int syst = dtd.IndexOf("SYSTEM");
                            if (publ < 0 && syst < 0)
                            {
                                return null;
                            }
                            // SYSTEM form: the first quoted string is a path, and its file name is
                            // returned only if its extension is '.dtd'. '<!DOCTYPE note SYSTEM
                            // "note.dtd">' gives 'NOTE'.
                            if (syst > 0)
                            {
                                int dpos1, dpos2;
                                getQuotePositions(dtd, syst, out dpos1, out dpos2);
                                if (dpos1 < 0 || dpos2 < 0)
                                {
                                    return null;
                                }
                                string dtdPath = dtd.Substring(dpos1 + 1, dpos2 - dpos1 - 1);
                                string dtdName = System.IO.Path.GetFileName(dtdPath);
                                if (System.IO.Path.GetExtension(dtdName).ToLower(System.Globalization.CultureInfo.InvariantCulture) == ".dtd")
                                {
                                    return System.IO.Path.GetFileNameWithoutExtension(dtdName);
                                }
                                return null;
                            }
                            // PUBLIC form: the first quoted string is the public identifier and is
                            // skipped; the second holds the location.
                            int dpos11, dpos22;
                            getQuotePositions(dtd, publ, out dpos11, out dpos22);
                            if (dpos11 < 0 || dpos22 < 0)
                            {
                                return null;
                            }
                            getQuotePositions(dtd, dpos22 + 1, out dpos11, out dpos22);
                            if (dpos11 < 0 || dpos22 < 0)
                            {
                                return null;
                            }
                            string dtdName2 = dtd.Substring(dpos11 + 1, dpos22 - dpos11 - 1);
                            Uri dtdUri = null;
                            try
                            {
                                // A string that is not an absolute URI throws UriFormatException
                                // and is returned whole, minus a trailing '.DTD'.
                                dtdUri = new Uri(dtdName2);
                            }
                            catch (UriFormatException)
                            {
                                string test2 = dtdName2;
                                // For a three-character string without '.DTD', LastIndexOf gives
                                // -1 and Length - 4 is also -1, so the Length >= 4 test is what
                                // prevents the cut.
                                if (test2.LastIndexOf(".DTD") == test2.Length - 4 && test2.Length >= 4)
                                {
                                    test2 = test2.Substring(0, test2.Length - 4);
                                }
                                return test2;
                            }
                            if (dtdUri.Segments == null || dtdUri.Segments.Length == 0)
                            {
                                return null;
                            }
                            // For a URI, only the last path segment is kept, again without a
                            // trailing '.DTD'.
                            string test = dtdUri.Segments[dtdUri.Segments.Length - 1];
                            if (test.LastIndexOf(".DTD") == test.Length - 4 && test.Length >= 4)
                            {
                                test = test.Substring(0, test.Length - 4);
                            }
                            return test;
                        }
                        else if (!reader.Read(1500))
                        {
                            return null;
                        }
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the positions of the first and second apostrophes in a specified text.
        /// </summary>
        /// <param name="text">The desired string.</param>
        /// <param name="startIndex">The position where the search starts.</param>
        /// <param name="pos1">Outcome parameter of the starting position of the apostrophe if found.</param>
        /// <param name="pos2">Outcome parameter of the finish position of apostrophe if found.</param>
        public static void getQuotePositions(string text, int startIndex, out int pos1, out int pos2)
        {
            // pos1 is the first quote of either kind at or after startIndex, and pos2 the next
            // occurrence of that same character. In 'SYSTEM "A.DTD"' a search from 0 gives pos1 =
            // 7 and pos2 = 13.
            char[] seps = { '\'', '\"' };
            pos1 = text.IndexOfAny(seps, startIndex);
            pos2 = text.IndexOf(text[pos1], pos1 + 1);
        }

        /// <summary>
        /// Returns the namespaces which are used in the given XmlDocument.
        /// </summary>
        /// <param name="stream">The XmlDocument whose namespaces are to return.</param>
        /// <returns>List of the namespaces which are used in the given XmlDocument. The amount of this list is e.g 0, if there is no namespace in the XmlDocument. If the first element of the returned list is an empty string than it is the default namespace.</returns>
        public static List<string> GetUsedNamespaces(Stream stream)
        {
            // Returns the first non-empty result across the trial encodings, or the empty list
            // from the last trial.
            List<string> rv = new List<string>();
            //Try in ASCII
            rv = GetUsedNamespaces(stream, Encoding.ASCII);
            if (rv.Count > 0) return rv;
            //Try in UTF-7
            rv = GetUsedNamespaces(stream, Encoding.UTF7);
            if (rv.Count > 0) return rv;
            //Try in UTF-8
            rv = GetUsedNamespaces(stream, Encoding.UTF8);
            if (rv.Count > 0) return rv;
            //Try in UTF-16 LE
            rv = GetUsedNamespaces(stream, Encoding.Unicode);
            if (rv.Count > 0) return rv;
            //Try in UTF-16 BE
            rv = GetUsedNamespaces(stream, Encoding.BigEndianUnicode);
            if (rv.Count > 0) return rv;
            //Try in UTF-32
            rv = GetUsedNamespaces(stream, Encoding.UTF32);
            if (rv.Count > 0) return rv;
            return rv;
        }

        /// <summary>
        /// Returns the namespaces which are used in the given XmlDocument.
        /// </summary>
        /// <param name="stream">The XmlDocument whose namespaces are to return.</param>
        /// <param name="encoding">The encoding of the desired file.</param>
        /// <returns>List of the namespaces which are used in the given XmlDocument. The amount of this list is e.g 0, if there is no namespace in the XmlDocument. If the first element of the returned list is an empty string than it is the default namespace.</returns>
        private static List<string> GetUsedNamespaces(Stream stream, Encoding encoding)
        {
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            using (RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream, encoding, false, 1024, true)))
            {
                //Handling the result.
                List<string> nslist = new List<string>();
                if (!reader.Valid)
                {
                    return nslist;
                }
                try
                {
                    // Scans tags until the underlying stream position reaches 1500 bytes, input
                    // ends, or a Read reaches its 1500-character cap. Position moves in
                    // StreamReader buffer steps, so this bound is approximate.
                    while (reader.Position < 1500)
                    {
                        if (reader.State == RentaZoXmlReaderStates.stag)
                        {
                            RentaZoXmlITag tag = reader.Tag;
                            foreach (RentaZoXmlAttr attr in tag.Attributes)
                            {
                                // Both the default 'xmlns' and prefixed 'xmlns:p' attributes
                                // count. The default namespace's value is moved to index 0 and
                                // others are appended once: '<a xmlns:p="u1" xmlns="u0">' gives
                                // ['u0', 'u1'].
                                if (attr.Name.IndexOf("xmlns") == 0)
                                {
                                    string ns = attr.Value;
                                    if (attr.Name == "xmlns")
                                    {
                                        if (nslist.Contains(ns))
                                        {
                                            nslist.Remove(ns);
                                        }
                                        nslist.Insert(0, ns);
                                    }
                                    if (!nslist.Contains(ns))
                                    {
                                        nslist.Add(ns);
                                    }
                                }
                            }
                        }
                        // Checked before reading further, so a tag that is the last token is still
                        // scanned.
                        if (reader.EOF)
                        {
                            return nslist;
                        }
                        if (!reader.Read(1500))
                        {
                            return nslist;
                        }
                    }
                    return nslist;
                }
                catch
                {
                    return nslist;
                }
            }
        }

        /// <summary>
        /// Returns the root tag name's of the XmlDocument.
        /// </summary>
        /// <param name="stream">The stream whose root tag is desired.</param>
        /// <returns>The root tag's name if there is any (root tag and not comment, &lt;?xml.. and not SERVER SIDE TAGS), NULL if there is no executive.</returns>
        public static string GetRootTagName(Stream stream)
        {
            //Try with ASCII.
            string enc = GetRootTagName(stream, Encoding.ASCII);
            // Tries encodings in order; the first name found wins.
            if (enc != null) return enc;
            //Try with UTF-7.
            enc = GetRootTagName(stream, Encoding.UTF7);
            if (enc != null) return enc;
            //Try with UTF-8.
            enc = GetRootTagName(stream, Encoding.UTF8);
            if (enc != null) return enc;
            //Try with UTF-16 LE
            enc = GetRootTagName(stream, Encoding.Unicode);
            if (enc != null) return enc;
            //Try with UTF-16 BE
            enc = GetRootTagName(stream, Encoding.BigEndianUnicode);
            if (enc != null) return enc;
            //Try with UTF-32
            enc = GetRootTagName(stream, Encoding.UTF32);
            if (enc != null) return enc;
            return null;
        }

        /// <summary>
        /// Returns the root tag name's of the XmlDocument.
        /// </summary>
        /// <param name="stream">The stream whose root tag is desired.</param>
        /// <param name="enc">The encoding used to read the stream.</param>
        /// <returns>The root tag's name if there is any (root tag and not comment, &lt;?xml.. and not SERVER SIDE TAGS), NULL if there is no executive.</returns>
        public static string GetRootTagName(Stream stream, Encoding enc)
        {
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            using (RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream, enc, false, 1024, true)))
            {
                if (!reader.Valid)
                {
                    return null;
                }
                try
                {
                    // Returns the first tag token within the bound, whatever its type; text,
                    // comments, scripts and DTDs before it are skipped.
                    while (reader.Position < 1500)
                    {
                        if (reader.State == RentaZoXmlReaderStates.stag)
                        {
                            RentaZoXmlITag tag = reader.Tag;
                            return tag.Name;
                        }
                        else if (reader.EOF)
                        {
                            return null;
                        }
                        else if (!reader.Read(1500))
                        {
                            return null;
                        }
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Determines the encoding of the given file by the file's BOM.
        /// </summary>
        /// <param name="filePath">The path of the file whose encoding is desired.</param>
        /// <returns>The body name of the given file's encoding, or NULL if it's undetermined.</returns>
        public static string DetermineEncodingByBOM(String filePath)
        {
            // Exceptions from opening the file reach the caller.
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(System.IO.File.OpenRead(filePath)))
            {
                return DetermineEncodingByBOM_Internal(br);
            }
        }

        /// <summary>
        /// Determines the encoding of the given stream by its BOM.
        /// </summary>
        /// <param name="stream">The stream whose encoding is desired.</param>
        /// <returns>The body name of the given stream's encoding, or NULL if it's undetermined.</returns>
        public static string DetermineEncodingByBOM(Stream stream)
        {
            // Seeks to the start when possible; the BinaryReader is created with leaveOpen so the
            // caller's stream survives.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream, Encoding.UTF8, true))
            {
                return DetermineEncodingByBOM_Internal(br);
            }
        }

        /// <summary>
        /// Reads up to four bytes; shorter input is handled by the length checks. The four-byte
        /// patterns are tested before the two-byte ones because one of them begins with the same
        /// two bytes as a two-byte pattern, which would otherwise match first.
        /// </summary>
        private static string DetermineEncodingByBOM_Internal(System.IO.BinaryReader br)
        {
            using (br)
            {
                byte[] BOM = br.ReadBytes(4);

                // Analyze the BOM

                if (BOM.Length >= 4 && BOM[0] == 0xff && BOM[1] == 0xfe && BOM[2] == 0x00 && BOM[3] == 0x00)
                {
                    return Encoding.GetEncoding(12000).BodyName;
                }   //UTF-32LE
                if (BOM.Length >= 4 && BOM[0] == 0x00 && BOM[1] == 0x00 && BOM[2] == 0xfe && BOM[3] == 0xff)
                {
                    return Encoding.GetEncoding(12001).BodyName;
                }   //UTF-32BE
                if (BOM.Length >= 3 && BOM[0] == 0xef && BOM[1] == 0xbb && BOM[2] == 0xbf)
                {
                    return Encoding.UTF8.BodyName;
                }                                   //UTF-8
                if (BOM.Length >= 2)
                {
                    if (BOM[0] == 0xfe && BOM[1] == 0xff)
                    {
                        return Encoding.BigEndianUnicode.BodyName;
                    }   //UTF-16BE
                    if (BOM[0] == 0xff && BOM[1] == 0xfe)
                    {
                        return Encoding.Unicode.BodyName;
                    }                                   //UTF-16LE
                }

                // No recognised mark, so the caller keeps whatever encoding it had determined by
                // other means.
                return null;
            }
        }
        #endregion
    }
}
