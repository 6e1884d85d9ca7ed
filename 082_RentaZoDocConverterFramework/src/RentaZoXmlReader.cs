using System;
using System.IO;
using System.Globalization;
using RentaZo.CoreStructures;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{

    /// <summary>
    /// <para>Since 5.1 WE XML filter must accept HTML as well.</para>
    /// <para>For that, the implementation of RentaZoXmlReader had to be rewritten. This is still backward compatible, as many things like handling
    /// conditional comments are working just the same. To preserve backward compatibility, HTML 4.0 entities are NOT handled - the reader will return them as plain entities.</para>
    /// </summary>
    /// <remarks>
    /// <para>This class has no thread-safety guarantees, and it reads on <i>StreamReader</i> provided to it entirely. Therefore, The provider of the
    /// stream attached should be in sync with this reader.</para>
    /// </remarks>
    public class RentaZoXmlReader : IDisposable
    {
        /// <summary>
        /// The analyzer has a surroundingly trivial algorithm which has three states. Every state will be followed by one glyph by another state.
        /// </summary>
        private enum StateResult
        {
            Ready,
            EndSuccess,
            EndError
        }

        /// <summary>
        /// The delegate type of the trivial analyzing algorithm.
        /// </summary>
        /// <param name="c">The character returned by the input stream.</param>
        /// <returns>The status of the algorithm after the previous state.</returns>
        private delegate RentaZoXmlReader.StateResult StateFunction(char c);

        /// <summary>
        /// The current state of the trivial analyzing algorithm. 
        /// </summary>
        private StateFunction currentState;

        /// <summary>
        /// Can be used to determine if the current state can exist on the <b>beginning of a line</b>.
        /// </summary>
        private bool currentStateIsStateBase;

        /// <summary>
        /// Determines wether the test document will be reported as valid or invalid.
        /// Documents having invalid State events and text events are still valid.
        /// </summary>
        private bool valid;

        /// <summary>
        /// The input text source.
        /// </summary>
        private StreamReader orig;

        /// <summary>
        /// Internal variable describing the current state from the view of the owner.
        /// </summary>
        private RentaZoXmlReaderStates valuestate;

        /// <summary>
        /// Used to build text-type text.
        /// </summary>
        private StringBuilder buildingvalue;

        /// <summary>
        /// Used where the a string could not exist without the current state,
        /// like building a tag name and STag vs. ETag in a not closed start tag.
        /// It should keep the string in this beginning STag state as a safe stringbuilder.
        /// </summary>
        private StringBuilder safebuffer;

        private string errormessage = "";
        private string[] erroratts;

        /// <summary>
        /// The CompleteXML.
        /// </summary>
        private StringBuilder fullvalue;

        /// <summary>
        /// The name.
        /// </summary>
        private StringBuilder name;

        /// <summary>
        /// The value.
        /// </summary>
        private StringBuilder value;

        /// <summary>
        /// Gets the position of the text cursor in number of memory blocks read from the text reader base.
        /// </summary>
        public long Position
        {
            get
            {
                if (orig == null) return 0;
                return orig.BaseStream.Position;
            }
        }

        /// <summary>
        /// Number of memory blocks in the input XML file.
        /// </summary>
        public long Length
        {
            get
            {
                // Returns 1 instead of 0 when there is no stream, so Position / Length never
                // divides by zero.
                if (orig == null) return 1;
                return orig.BaseStream.Length;
            }
        }

        /// <summary>
        /// <para>
        /// The complete string describing the current sax event.
        /// </para>
        /// <para>
        /// If this sax event is an end tag, the CompleteXML is like <c>&lt;/tag&gt;</c>.
        /// </para>
        /// <para>
        /// If this sax event is a CData section, the CompleteXML is like <c>&lt;![CDATA[value]]&gt;</c>
        /// </para>
        /// <para>
        /// If this sax event is a comment section, the CompleteXML is like <c>&lt;!--value--&gt;</c>
        /// </para>
        /// <para>
        /// If the sax event is an entity, the CompleteXML is like <c>&amp;name;</c>.
        /// </para>
        /// <para>
        /// When the current event is a start tag, the CompleteXML is the exact copy of the tag in the source.
        /// </para>
        /// <para>
        /// If the event is a text, the CompleteXML will be the same as Value.
        /// </para>
        /// </summary>
        /// <remarks>
        /// On start tags, no POST processing is needed to get the original input tag. It is perfectly equal
        /// with the input tag string.
        /// </remarks>
        public string FullValue
        {
            get
            {
                return fullvalue.ToString();
            }
        }

        /// <summary>
        /// <para>Gets the name of the Entity.</para>
        /// </summary>
        public string Name
        {
            get
            {
                return name.ToString();
            }
        }

        /// <summary>
        /// Displays the value of the Textevent or the name of the Entity.
        /// </summary>
        public string Value
        {
            get
            {
                return value.ToString();
            }
        }

        private ExITag currentInlineTag;

        /// <summary>
        /// Gets the object representing a start tag or an end tag. If not start,
        /// nor end tag, the value will be <i>null</i> as defined in C# version one.
        /// </summary>
        public ExITag Tag
        {
            get
            {
                if (currentInlineTag == null) return null;
                // A clone is handed out so callers cannot change the tag that Read fills in.
                return currentInlineTag.Clone();
            }
        }

        /// <summary>
        /// <para>Current line in the file being analyzed by the parser.</para>
        /// </summary>
        public int Line
        {
            get
            {
                return line;
            }
        }

        /// <summary>
        /// <para>Current column in the current line of the file being analyzed by the parser</para>
        /// </summary>
        public int Column
        {
            get
            {
                return column;
            }
        }


        /// <summary>
        /// <para>If a major (and uncorrectable) error came, you will find a message about
        /// the reason in this property. IMPORTANT: this string is cumulative.</para>
        /// </summary>
        public string Error
        {
            get
            {
                return errorlog.ToString();
            }
        }


        private StringBuilder errorlog = new StringBuilder();

        /// <summary>
        /// The line where the current tag began.
        /// </summary>
        private int tagBeginingLine = -1;

        /// <summary>
        /// The column where the current tag began.
        /// </summary>
        private int tagBeginningColumn = -1;

        /// <summary>
        /// Gets the line in the reader where the current tag began. 
        /// Committed tag is the one which is returned by a call to Read().
        /// </summary>
        public int TagBeginningLine
        {
            get
            {
                return tagBeginingLine;
            }
        }


        /// <summary>
        /// Gets the column in the reader where the current tag began.
        /// Committed tag is the one which is returned by a call to Read().
        /// </summary>
        public int TagBeginningColumn
        {
            get
            {
                return tagBeginningColumn;
            }
        }

        private int peekChar = -1;
        private int line = 1;
        private int column;

        /// <summary>
        /// Normally there is only one character which marks a script, one.
        /// But, we met with at least one XML which contains other script markers too.
        /// In that expansion, only tags like <i>?xml</i> are processed as scripts.
        /// </summary>
        private List<char> scriptMarkerCharacters = new List<char>() { '?' };

        /// <summary>
        /// Retrieves or sets the <i>char-s</i> which designate the beginning of the tags we want to process as scripts. 
        /// It is normally a <i>?</i>, but might be wise to contain <i>%</i> (JSP/ASP) and whatever the developer wants to extend the XmlReader.
        /// </summary>
        /// <remarks>
        ///  This property is cloned before return in order to prevent the user from breaking functionality (setting a signleton string.Empty, for example).
        /// </remarks>
        public char[] ScriptMarkerCharacters
        {
            get
            {
                return scriptMarkerCharacters.ToArray();
            }
            set
            {
                scriptMarkerCharacters.Clear();
                scriptMarkerCharacters.AddRange(value);
                // The look-ahead reader must use the same markers, otherwise NextState would
                // tokenise the file differently.
                if (nextStateReader != null)
                {
                    nextStateReader.ScriptMarkerCharacters = scriptMarkerCharacters.ToArray();
                }
            }
        }

        /// <summary>
        /// If this is set to true, the script markers are not recognized anymore and all current functionality concerning scripts is overridden.
        /// </summary>
        public bool TreatScriptTagsAsHtml { get; set; }


        /// <summary>
        /// Scripts might contain some crazy ASP codes inside attribute values.
        /// This might be broken with a quote all around, but we may encounter 
        /// a real mess if ASP code goes too far.
        /// This property says whether this XmlReader should be able to handle it.
        /// If the script markers are <c>{ '<', '?', '%' }</c>, the algorithm should 
        /// be able to handle whatever crazy codes inside attribute values 
        /// INCLUDING QUOTES AND NEW LINES.
        /// Normally ASP looks like
        /// <code>&lt;asp:label id=&quot;text&quot; asp:text='&lt;% 'warning 
        /// some code '%&gt;'/&gt;</code>, but having a XmlReader
        /// which might be able to handle the 
        /// <code>&lt;asp:label id='&lt;% 'warning 
        /// some code '%&gt;'/&gt;</code>
        /// case is just a good feature.
        /// </summary>
        private bool AcceptCrazyASPAttributes
        {
            get
            {
                // Any set of more than the default '?' marker turns on the handling of "<% %>"
                // code inside attribute values.
                return scriptMarkerCharacters.Count > 1;
            }
        }

        /// <summary>
        /// Gets or sets the value which tells the algorithm
        /// to handle conditional comments. Conditional comments are INTERNET EXPLORER
        /// speciffic parts of a HTML document, and normally they can be handled
        /// like simple text; 
        /// However if someone puts some XML in it, we have a problem.
        /// Also, if you don't use this flag, conditional comments will <i>not 
        /// be reported</i>. 
        /// <para>
        /// <b>Default value is false.</b>
        /// </para>
        /// </summary>
        public bool HandleConditionalComments
        {
            get { return handleConditionalComments; }
            set
            {
                handleConditionalComments = value;
                // The look-ahead reader must use the same setting, otherwise NextState would
                // tokenise the file differently.
                if (nextStateReader != null)
                {
                    nextStateReader.HandleConditionalComments = value;
                }
            }
        }

        /// <summary>
        /// Current-state contains always the state during asking it. This property will return 
        /// to the previous state always.
        /// </summary>
        public RentaZoXmlReaderStates LastState
        {
            get
            {
                return lastState;
            }
        }

        /// <summary>
        /// When the current state's tag type is STag, here is the type of it.
        /// </summary>
        private ExITagType lastTagType = ExITagType.OpenClose;

        /// <summary>
        /// Current-state contains always the state during asking it. This property will return 
        /// to the previous state always.
        /// </summary>
        public ExITagType LastTagType
        {
            get
            {
                return lastTagType;
            }
        }


        /// <summary>
        /// <para>Current state contains always the state during asking it. This property will return 
        /// to the previous state always.</para>
        /// 
        /// <para>It can be used to detect the opening/closing of some tags in order to work as an XmlCoder.</para>
        /// </summary>
        public string LastTagName
        {
            get
            {
                return lasttagname;
            }
        }

        private RentaZoXmlReaderStates lastState;
        private string lasttagname;

        /// <summary>
        /// Holds the next state.
        /// </summary>
        private RentaZoXmlReader nextStateReader;

        /// <summary>
        /// In order to check for the next state, this object will do this with a different scanning-order.
        /// </summary>
        public RentaZoXmlReaderStates NextState
        {
            get
            {
                if (nextStateReader == null) return RentaZoXmlReaderStates.sbase;
                return nextStateReader.State;
            }
        }

        /// <summary>
        /// <para>Next tag`s name.</para>
        /// </summary>
        /// <returns>If the next event is not a tag, null.</returns>
        public string NextTagName
        {
            get
            {
                if (nextStateReader == null) return null;
                if (nextStateReader.State != RentaZoXmlReaderStates.stag) return null;
                return nextStateReader.Tag.Name;
            }
        }

        /// <summary>
        /// <para>Next tag`s type.</para> 
        /// </summary>
        /// <returns>If the next event is not a tag, ExITagType.OpenClose.</returns>
        public ExITagType NextTagType
        {
            get
            {
                if (nextStateReader != null && nextStateReader.Tag != null) return nextStateReader.Tag.Type;
                return ExITagType.OpenClose;
            }
        }

        private bool handleConditionalComments;
        private List<ExAttr> currentAttributes = new List<ExAttr>();

        /// <summary>
        /// Create a RentaZoXmlReader by the filename and the encoding specifyed. 
        /// </summary>
        /// <param name="filename">The name of the input text file.</param>
        /// <param name="enc">The encoding of the input text file.</param>
        /// <param name="nextStateInfoRequired">
        /// <para>Make this reader read the next state on each iteration. This behavior
        /// costs extra CPU, so <i>for performance</i> reasons you can turn this off, but
        /// that will set all information NextState to irrelevant values.</para>
        /// </param>
        public RentaZoXmlReader(string filename, System.Text.Encoding enc, bool nextStateInfoRequired)
        {
            try
            {
                // The last argument turns off BOM detection, so the given encoding is always used
                // as-is.
                orig = new StreamReader(filename, enc, false);
                currentState = new StateFunction(StateBase);
                currentStateIsStateBase = true;
                buildingvalue = new StringBuilder();
                safebuffer = new StringBuilder();
                fullvalue = new StringBuilder();
                name = new StringBuilder();
                value = new StringBuilder();
                valid = true;
                if (nextStateInfoRequired)
                {
                    // A second reader on the same file holds the next event; Close also closes it.
                    nextStateReader = new RentaZoXmlReader(filename, enc, false);
                    nextStateReader.Read();
                }
            }
            catch
            {
                valid = false;
            }
        }

        /// <summary>
        /// This constructor does not start a next-state evaluator thread.
        /// The reason of this constructor is that this might consumes heavy
        /// amount of memory to have a stream opened twice. This way you will
        /// have more control over the <i>RentaZoXmlReader</i>.
        /// </summary>
        /// <param name="orig">The input stream to scan.</param>
        public RentaZoXmlReader(StreamReader orig)
        {
            try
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
            }
            catch
            {
                valid = false;
            }
        }

        /// <summary>
        /// Process the stream as it comes and count lines etc.
        /// </summary>
        /// <returns>The next character in the input stram.</returns>
        private int ReadFromStream()
        {
            if (peekChar >= 0)
            {
                if (peekChar == '\n')
                {
                    line++;
                    column = 0;
                    int result = peekChar;
                    peekChar = -1;
                    return result;
                }
                else if (peekChar == '\r')
                {
                    // A CR that was itself peeked needs one more look-ahead to tell CR LF apart
                    // from a lone CR.
                    int peek = orig.Read();
                    if (peek == '\n')
                    {
                        int result = peekChar;
                        peekChar = peek;
                        column++;
                        return result;
                    }
                    else
                    {
                        int result = peekChar;
                        peekChar = peek;
                        line++;
                        column = 0;
                        return result;
                    }
                }
                else
                {
                    column++;
                    int result = peekChar;
                    peekChar = -1;
                    return result;
                }
            }
            else
            {
                int result = orig.Read();
                if (result == '\r')
                {
                    // peekChar may become -1 at end of stream; the check at the top of this method
                    // then treats it as empty.
                    peekChar = orig.Read();
                    if (peekChar == '\n')
                    {
                        column++;
                        return result;
                    }
                    else
                    {
                        line++;
                        column = 0;
                        return result;
                    }
                }
                else if (result == '\n')
                {
                    line++;
                    column = 0;
                    return result;
                }
                else
                {
                    column++;
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads the input stram from its current position till it reaches a point which is new in
        /// the state of the reader.
        /// </summary>
        /// <param name="limit">
        /// <para>Number of characters to read before stopping. If you use -1, the algorithm will only
        /// stop when an important event happened. E.g. an ETag event breaks after evaluated to make
        /// the client recognize this.</para>
        /// <para>Using Positive integers for this you can be sure that this function will never read
        /// more than the limit number of characters.</para>
        /// </param>
        /// <returns>false if reading stopped because the limit was reached.</returns>
        private bool Read(int limit)
        {
            safebuffer.Length = 0;
            // Both flags start from the state left by the previous Read; lastStateIsStateBase is
            // then overwritten once after the first character so StopReading can tell a state that
            // was just entered from one carried over.
            bool lastStateIsStateBase = currentStateIsStateBase;
            bool startingStateIsStateBase = currentStateIsStateBase;
            buildingvalue.Remove(0, buildingvalue.Length);
            errorlog.Remove(0, errorlog.Length);
            tagBeginingLine = -1;
            tagBeginningColumn = -1;
            // The event returned by the previous Read becomes the "last" event; its tag name and
            // type are copied before the buffers are reset.
            lastState = valuestate;
            if (lastState == RentaZoXmlReaderStates.stag)
            {
                lastTagType = this.Tag.Type;
                lasttagname = this.Tag.Name;
            }

            // The look-ahead reader runs on its own stream over the same file and stays exactly
            // one event ahead, because the constructor already called Read on it once.
            if (nextStateReader != null)
            {
                nextStateReader.Read();
            }
            int lastRead;
            bool readOneRound = false;

            StateResult result = StateResult.EndSuccess;

            int charCount = 0; // Amount of characters read. If this equals the limit, we are safe enough.

            // Reading stops on the first change between base and non-base state (see StopReading),
            // at end of stream, or when the character limit is reached.
            while (!StopReading(startingStateIsStateBase, lastStateIsStateBase)
                && !EOF
                && (limit == -1 || limit > charCount)
                )
            {
                lastRead = ReadFromStream();
                charCount++;
                result = currentState((char)lastRead);

                if (result != StateResult.Ready)
                {
                    if (result == StateResult.EndError)
                    {
                        currentInlineTag = null;

                        // Delegates compare equal by target and method, so this new delegate
                        // matches when the state that just failed was StateTagPos, not by
                        // reference.
                        if (currentState == new StateFunction(StateTagPos)
                            && !orig.EndOfStream
                            && lastRead == '<')
                        {
                            // An error raised on a '<' inside StateTagPos always has that '<' as
                            // the last char of safebuffer; it is dropped here because the '<' is
                            // kept as the start of the next tag through currentState below, so it
                            // must not be echoed twice.
                            if (safebuffer[safebuffer.Length - 1] != '<')
                            {
                                throw new Exception("This condition should be satisfied at this point.");
                            }
                            else
                            {
                                safebuffer.Remove(safebuffer.Length - 1, 1);
                            }
                        }
                        currentState = StateBase;
                        currentStateIsStateBase = true;
                        valuestate = RentaZoXmlReaderStates.sbase;

                        // A '<' that broke the previous construct is not lost: the next Read
                        // resumes in StateTagPos as if the '<' had just been consumed, and the
                        // text read so far is returned as plain text.
                        if (lastRead == '<' && !orig.EndOfStream)
                        {
                            currentState = StateTagPos;
                        }

                        // On error the raw characters collected in safebuffer become the text
                        // event, so malformed markup is reported back verbatim as text.
                        buildingvalue.Length = 0;
                        buildingvalue.Append(safebuffer);
                        safebuffer.Length = 0;
                        break;
                    }
                    else if (result == StateResult.EndSuccess)
                    {
                        currentState = StateBase;
                        currentStateIsStateBase = true;
                        if (currentInlineTag != null)
                        {
                            currentInlineTag.Attributes = currentAttributes.ToArray();
                        }
                    }
                }

                if (!readOneRound)
                {
                    lastStateIsStateBase = currentStateIsStateBase;
                    readOneRound = true;
                }
            }
            // Input ended inside an unfinished construct: everything collected so far is reported
            // as plain text. A trailing lone '<' is only stored implicitly by the StateTagPos
            // state, so it is appended back here.
            if (EOF && currentState != new StateFunction(StateBase) && result != StateResult.EndSuccess)
            {
                if (currentState == new StateFunction(StateTagPos))
                {
                    safebuffer.Append('<');
                }
                currentInlineTag = null;
                currentState = StateBase;
                currentStateIsStateBase = true;
                valuestate = RentaZoXmlReaderStates.sbase;
                buildingvalue.Length = 0;
                buildingvalue.Append(safebuffer);
                safebuffer.Length = 0;
            }
            UpdateStateVariables();

            // Returns false only when exactly limit characters were read; with limit -1 charCount
            // never equals -1, so Read() always reports true.
            return !(charCount == limit);
        }

        /// <summary>
        /// Reads the input stram from its current position till it reaches a point which is new in
        /// the state of the reader.
        /// </summary>
        public void Read()
        {
            Read(-1);
        }

        /// <summary>
        /// First of the three states.
        /// </summary>
        /// <param name="c">current input character</param>
        private StateResult StateBase(char c)
        {
            valuestate = RentaZoXmlReaderStates.sbase;

            if (c == '<')
            {
                currentState = new StateFunction(StateTagPos);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }

            if (c == '&')
            {
                currentState = new StateFunction(StateEntity);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }

            buildingvalue.Append(c);

            return StateResult.Ready;
        }

        /// <summary>
        /// In ent = &amp;[a-zA-Z_][a-zA-Z_0-9]*; , and the minimum length is three.
        /// </summary>
        private StateResult StateEntity(char c)
        {
            valuestate = RentaZoXmlReaderStates.sentity;

            // We assume that buildingvalue is empty before we get an entity.
            if (buildingvalue.Length == 0)
            {
                buildingvalue.Append('&');
                safebuffer.Append('&');
            }

            StateResult result = StateResult.Ready;

            if (c == ';')
            {
                currentState = StateBase;
                currentStateIsStateBase = true;
                buildingvalue.Append(c);
                safebuffer.Append(c);
                result = StateResult.EndSuccess;
                return result;
            }

            bool terminate = false;

            // Length 1 means only '&' is stored, so the first name char is checked; '#' is also
            // allowed here for character references such as "&#160;".
            if (buildingvalue.Length == 1)
            {
                if (!IsValidNameStartChar(c) && c != '#')
                {
                    terminate = true;
                }
            }
            else
            {
                if (!IsValidNameChar(c))
                {
                    terminate = true;
                }
            }

            // A '<' that ends a broken entity is passed to StateTagPos so the next tag is still
            // recognised; the partial entity is returned as text.
            if (terminate && c == '<')
            {
                valuestate = RentaZoXmlReaderStates.sbase;
                currentState = StateTagPos;
                currentStateIsStateBase = false;
                safebuffer.Append(c);
                return StateResult.EndError;
            }
            else if (terminate)
            {
                valuestate = RentaZoXmlReaderStates.sbase;
                currentState = StateBase;
                currentStateIsStateBase = true;
                buildingvalue.Append(c);
                safebuffer.Append(c);
                return StateResult.EndError;
            }

            buildingvalue.Append(c);
            safebuffer.Append(c);
            return result;
        }

        /// <summary>
        /// NameChar = [Letter | Digit | '.' | '-' | '_' | ':' 
        ///             | CombiningChar | Extender] 
        /// </summary>
        /// <param name="c">input character</param>
        /// <returns>true if this character can be a part of the tagname.</returns>
        private static bool IsValidNameChar(char c)
        {
            if (IsValidNameStartChar(c)) return true;
            if (c >= '0' && c <= '9') return true;
            if (c == '-' || c == '.' || c == '\u00B7') return true;
            if (c >= '\u0300' && c <= '\u036F') return true;
            if (c >= '\u203F' && c <= '\u2040') return true;

            return false;
        }

        /// <summary>
        /// NameStartChar = [':' | [A-Z] | '_' | [a-z] | [#xC0-#xD6] | [#xD8-#xF6] | [#xF8-#x2FF] | [#x370-#x37D] | [#x37F-#x1FFF] | [#x200C-#x200D] | [#x2070-#x218F] | [#x2C00-#x2FEF] | [#x3001-#xD7FF] | [#xF900-#xFDCF] | [#xFDF0-#xFFFD] ]
        /// </summary>
        /// <returns>true if the character can be the first in the tagname, false otherwise.</returns>
        private static bool IsValidNameStartChar(char c)
        {
            if (c == ':') return true;
            if (c >= 'A' && c <= 'Z') return true;
            if (c == '_') return true;
            if (c >= 'a' && c <= 'z') return true;
            if (c >= '\u00C0' && c <= '\u00D6') return true;
            if (c >= '\u00D8' && c <= '\u00F6') return true;
            if (c >= '\u00F8' && c <= '\u02FF') return true;
            if (c >= '\u0370' && c <= '\u037D') return true;
            if (c >= '\u037F' && c <= '\u1FFF') return true;
            if (c >= '\u200C' && c <= '\u200D') return true;
            if (c >= '\u2070' && c <= '\u218F') return true;
            if (c >= '\u2C00' && c <= '\u2FEF') return true;
            if (c >= '\u3001' && c <= '\uD7FF') return true;
            if (c >= '\uF900' && c <= '\uFDCF') return true;
            if (c >= '\uFDF0' && c <= '\uFFFD') return true;
            return false;
        }

        /// <summary>
        /// Does not check if first character is '<'
        /// </summary>
        private StateResult StateTagPos(char c)
        {
            /* StateTagPos is normally the state which decides which branch to
             * take. This section is similiar to the xml.org spec but nothing else
             * is ported here. */

            buildingvalue.Append('<');
            // safebuffer collects the raw text from the '<' on, so the text can be echoed as it
            // was if the tag turns out malformed.
            safebuffer.Append(buildingvalue);
            safebuffer.Append(c);

            if (c == '/')
            {
                tagBeginingLine = line;
                tagBeginningColumn = column;
                buildingvalue.Length = 0;
                currentState = new StateFunction(this.State030);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else
            {
                // When the previous event was an opening script tag and this option is set, any
                // '<' other than '</' is returned as text, so comparisons such as a<b in scripts
                // are not parsed as tags.
                if (TreatScriptTagsAsHtml && this.LastTagName != null && this.LastTagName.ToLowerInvariant() == "script" && this.LastTagType == ExITagType.Open)
                {
                    // OK, some people use script tags for JS arrays declaration
                    return StateResult.EndError;
                }
                if (c == '!')
                {
                    currentState = new StateFunction(StateCommCdata);
                    currentStateIsStateBase = false;
                    buildingvalue.Append(c);
                    return StateResult.Ready;
                }
                else if (scriptMarkerCharacters.Contains(c))
                {
                    currentState = new StateFunction(StateScript);
                    currentStateIsStateBase = false;
                    buildingvalue.Append(c);
                    return StateResult.Ready;
                }
                else
                {
                    // buildingvalue holds just the '<' appended above, so the first tag-name char
                    // is checked with the stricter start-char rule.
                    if (buildingvalue.Length == 1 && !IsValidNameStartChar(c))
                    {
                        return StateResult.EndError;
                    }

                    if (buildingvalue.Length > 1 && !IsValidNameChar(c))
                    {
                        return StateResult.EndError;
                    }

                    tagBeginingLine = line;
                    tagBeginningColumn = column;
                    buildingvalue.Length = 0;
                    buildingvalue.Append(c);
                    currentState = new StateFunction(State100);
                    currentStateIsStateBase = false;
                    return StateResult.Ready;
                }
            }
        }
        private StateResult StateScript(char c)
        {
            valuestate = RentaZoXmlReaderStates.sscript;

            if (scriptMarkerCharacters.Contains(c))
            {
                currentState = new StateFunction(StateScriptEnd);
                currentStateIsStateBase = false;
            }

            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateScriptEnd(char c)
        {
            currentStateIsStateBase = false;
            buildingvalue.Append(c);
            safebuffer.Append(c);
            if (c == '>')
            {
                currentState = new StateFunction(StateBase);
                return StateResult.EndSuccess;
            }
            else if (scriptMarkerCharacters.Contains(c))
            {
                currentState = new StateFunction(StateScriptEnd);
                return StateResult.Ready;
            }
            else
            {
                currentState = new StateFunction(StateScript);
                return StateResult.Ready;
            }
        }

        private StateResult StateCommCdata(char c)
        {
            currentStateIsStateBase = false;
            switch (c)
            {
                case '-':
                    currentState = new StateFunction(StateComment1);
                    break;
                case '[':
                    currentState = new StateFunction(StateCDATA);
                    break;
                case 'D':
                case 'd':
                    currentState = new StateFunction(StateDTD);
                    break;
                default:
                    // "<!" followed by anything other than '-', '[' or 'D' is returned to base.
                    // The chars are kept in buildingvalue, so they come out as text.
                    currentState = new StateFunction(StateBase);
                    currentStateIsStateBase = true;
                    break;
            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// DoctypeDecl   ::= '&lt;!DOCTYPE' S Name (S ExternalID)? S? ('[' intSubset ']' S?)? '&gt;'
        /// And this might contain '&lt;' '&lt;!' '&lt;' '&gt;'...
        /// </summary>
        private StateResult StateDTD(char c)
        {
            valuestate = RentaZoXmlReaderStates.sdtd;

            // Two characters read.
            buildingvalue.Append(c);
            safebuffer.Append(c);

            int openedangles = 1;
            bool entitydef = false;
            bool needsclosingquote = false;

            // The rest of the DOCTYPE is read in this single call. Angle brackets are counted so
            // that nested "<!ELEMENT ...>" declarations do not end it early. Inside an ENTITY
            // declaration a '>' between double quotes is ignored.
            while (openedangles > 0 && !orig.EndOfStream)
            {
                c = (char)ReadFromStream();
                buildingvalue.Append(c);
                safebuffer.Append(c);

                // Looks at the last 8 chars each time to see if "<!ENTITY" has just been read,
                // ignoring case.
                if (buildingvalue.Length >= "<!ENTITY".Length)
                {
                    string last = "";
                    for (int i = 1; i <= "<!ENTITY".Length; i++)
                    {
                        last = buildingvalue[buildingvalue.Length - i] + last;
                    }

                    if (last.ToUpper().CompareTo("<!ENTITY") == 0)
                    {
                        entitydef = true;
                    }
                }

                if (c == '"')
                {
                    if (entitydef)
                    {
                        needsclosingquote = !needsclosingquote;
                    }
                }
                if (c == '<' && !needsclosingquote)
                {
                    openedangles++;
                }
                if (c == '>' && !needsclosingquote)
                {
                    openedangles--;
                    entitydef = false;
                }
            }

            this.currentState = StateBase;
            this.currentStateIsStateBase = true;
            // A DOCTYPE that runs to end of input is reported as an error, so its text comes back
            // as plain text.
            if (orig.EndOfStream)
            {
                return StateResult.EndError;
            }
            return StateResult.EndSuccess;
        }

        private StateResult StateComment1(char c)
        {
            if (c == '-')
            {
                this.currentState = new StateFunction(this.StateComment);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateComment(char c)
        {
            valuestate = RentaZoXmlReaderStates.scomment;
            currentStateIsStateBase = false;
            if (c == '-')
            {
                this.currentState = new StateFunction(this.StateComment3);
            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateComment3(char c)
        {
            currentStateIsStateBase = false;
            if (c == '-')
            {
                this.currentState = new StateFunction(this.StateComment4);
            }
            else
            {
                this.currentState = new StateFunction(this.StateComment);
            }
            buildingvalue.Append(c);
            safebuffer.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateComment4(char c)
        {
            buildingvalue.Append(c);
            safebuffer.Append(c);
            if (c == '>')
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
                return StateResult.EndSuccess;
            }
            if (c == '-')
            {
                this.currentState = new StateFunction(this.StateComment4);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            // A single '-' after "--" starts comment text again; only "-->" ends the comment, and
            // "--->" also works because a '-' stays in this state.
            this.currentState = new StateFunction(this.StateComment);
            currentStateIsStateBase = false;
            return StateResult.Ready;
        }

        private StateResult StateCDATA(char c)
        {
            switch (c)
            {
                // Only an upper-case 'C' is accepted, and the following states check "DATA["
                // case-sensitively, so "<![cdata[" is not a CDATA section.
                case 'C':
                    {
                        this.currentState = new StateFunction(this.StateCDATAc);
                        currentStateIsStateBase = false;
                        break;
                    }
                case 'I':
                case 'i':
                    {
                        // With conditional comments off, "<![if" is not treated as special: the
                        // state stays StateCDATA and reads the next char again.
                        if (!handleConditionalComments)
                        {
                            break;
                        }
                        this.currentState = new StateFunction(this.StateIFi);
                        currentStateIsStateBase = false;
                        break;
                    }
                case 'E':
                case 'e':
                    {
                        if (!handleConditionalComments)
                        {
                            break;
                        }
                        this.currentState = new StateFunction(this.StateENDIFe);
                        currentStateIsStateBase = false;
                        break;
                    }
                default:
                    {
                        this.currentState = new StateFunction(this.StateBase);
                        currentStateIsStateBase = true;
                        break;
                    }
            }
            buildingvalue.Append(c);
            // CDATA and conditional comment states write only to buildingvalue, not safebuffer; an
            // unterminated section therefore echoes only what safebuffer held when the error came.
            return StateResult.Ready;
        }

        private StateResult StateCDATAc(char c)
        {
            if (c == 'D')
            {
                this.currentState = new StateFunction(this.StateCDATAcd);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcd(char c)
        {
            if (c == 'A')
            {
                currentStateIsStateBase = false;
                this.currentState = new StateFunction(this.StateCDATAcda);
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcda(char c)
        {
            if (c == 'T')
            {
                this.currentState = new StateFunction(this.StateCDATAcdat);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcdat(char c)
        {
            if (c == 'A')
            {
                this.currentState = new StateFunction(this.StateCDATAcdata);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcdata(char c)
        {
            if (c == '[')
            {
                this.currentState = new StateFunction(this.StateCDATAcdatai);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcdatai(char c)
        {
            valuestate = RentaZoXmlReaderStates.scdata;
            currentStateIsStateBase = false;
            if (c == ']')
            {
                this.currentState = new StateFunction(this.StateCDATAcdataii);
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcdataii(char c)
        {
            currentStateIsStateBase = false;
            if (c == ']')
            {
                this.currentState = new StateFunction(this.StateCDATAcdataiii);
            }
            else
            {
                this.currentState = new StateFunction(this.StateCDATAcdatai);
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateCDATAcdataiii(char c)
        {
            // "]]>" ends the CDATA; further ']' chars keep this state, so "]]]>" also closes it.
            if (c == '>')
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            else
            {
                currentStateIsStateBase = false;
                if (c == ']')
                {
                    this.currentState = new StateFunction(this.StateCDATAcdataiii);
                }
                else
                {
                    this.currentState = new StateFunction(this.StateCDATAcdatai);
                }
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateIFi(char c)
        {
            if (c == 'f' || c == 'F')
            {
                this.currentState = new StateFunction(this.StateIFif);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateIFif(char c)
        {
            valuestate = RentaZoXmlReaderStates.sconditionalcomment;
            currentStateIsStateBase = false;
            if (c == ']')
            {
                this.currentState = new StateFunction(this.StateIFifi);
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateIFifi(char c)
        {
            if (c == '>')
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            else
            {
                currentStateIsStateBase = false;
                if (c == ']')
                {
                    this.currentState = new StateFunction(this.StateIFifi);
                }
                else
                {
                    this.currentState = new StateFunction(this.StateIFif);
                }
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFe(char c)
        {
            if (c == 'n' || c == 'N')
            {
                this.currentState = new StateFunction(this.StateENDIFen);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFen(char c)
        {
            if (c == 'd' || c == 'D')
            {
                this.currentState = new StateFunction(this.StateENDIFend);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFend(char c)
        {
            if (c == 'i' || c == 'I')
            {
                this.currentState = new StateFunction(this.StateENDIFendi);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFendi(char c)
        {
            if (c == 'f' || c == 'F')
            {
                this.currentState = new StateFunction(this.StateENDIFendif);
                currentStateIsStateBase = false;
            }
            else
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFendif(char c)
        {
            valuestate = RentaZoXmlReaderStates.sconditionalcomment;
            currentStateIsStateBase = false;
            if (c == ']')
            {
                this.currentState = new StateFunction(this.StateENDIFendifi);
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        private StateResult StateENDIFendifi(char c)
        {
            if (c == '>')
            {
                this.currentState = new StateFunction(this.StateBase);
                currentStateIsStateBase = true;
            }
            else
            {
                currentStateIsStateBase = false;
                if (c == ']')
                {
                    this.currentState = new StateFunction(this.StateENDIFendifi);
                }
                else
                {
                    this.currentState = new StateFunction(this.StateENDIFendif);
                }
            }
            buildingvalue.Append(c);
            return StateResult.Ready;
        }

        /// <summary>
        /// State020
        /// Determined that the tag is aparently a start tag.
        /// </summary>
        private StateResult State020(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.stag;
            currentInlineTag = null;

            // Whitespace is appended to safebuffer twice in this branch (also in State030,
            // State050 and State222 paths), so echoed tags may differ from the source at such
            // spaces.
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State020);
                currentStateIsStateBase = false;
                safebuffer.Append(c);
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                tagBeginningColumn = column;
                tagBeginingLine = line;
                buildingvalue.Length = 0;
                currentState = new StateFunction(State030);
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
                currentState = new StateFunction(State100);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State030
        /// Determined that the tag will be an ETag.
        /// </summary>
        private StateResult State030(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.stag;

            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State030);
                currentStateIsStateBase = false;
                safebuffer.Append(c);
                return StateResult.Ready;
            }
            else if (!IsValidNameStartChar(c))
            {
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Append(c);
                currentState = new StateFunction(State040);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State040
        /// </summary>
        private StateResult State040(char c)
        {
            safebuffer.Append(c);
            if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.Close;
                return StateResult.EndSuccess;
            }
            else if (Char.IsWhiteSpace(c))
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.Close;
                currentState = new StateFunction(State050);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameChar(c))
            {
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Append(c);
                currentState = new StateFunction(State040);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State050
        /// </summary>
        private StateResult State050(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State050);
                currentStateIsStateBase = false;
                safebuffer.Append(c);
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.Close;
                return StateResult.EndSuccess;
            }
            return StateResult.EndError;
        }

        /// <summary>
        /// State100
        /// accepting STag
        /// </summary>
        private StateResult State100(char c)
        {
            safebuffer.Append(c);
            valuestate = RentaZoXmlReaderStates.stag;
            if (Char.IsWhiteSpace(c))
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.Open;
                currentState = new StateFunction(State110);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.OpenClose;
                currentState = new StateFunction(State120);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.Open;
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameChar(c))
            {
                if (c == '<')
                {
                    // A '<' inside a tag name ends the tag with an error; it is taken off the
                    // echoed text because Read resumes in StateTagPos to start a new tag there.
                    safebuffer = safebuffer.Remove(safebuffer.Length - 1, 1);
                }
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Append(c);
                currentState = new StateFunction(State100);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State110
        /// </summary>
        private StateResult State110(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State110);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.Open;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                currentAttributes.Clear();
                currentInlineTag = new ExITag();
                currentInlineTag.Name = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.OpenClose;
                currentState = new StateFunction(State120);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                if (c == '<')
                {
                    // Same as in State100: the '<' is taken off because it starts the next tag.
                    safebuffer = safebuffer.Remove(safebuffer.Length - 1, 1);
                }
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = new StateFunction(State200);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State120
        /// </summary>
        private StateResult State120(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State120);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            return StateResult.EndError;
        }

        private char currentAttrQuote;

        /// <summary>
        /// State200
        /// </summary>
        private StateResult State200(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                ExAttr e = new ExAttr();
                e.Name = buildingvalue.ToString();
                currentAttributes.Add(e);
                currentState = new StateFunction(State210);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '=')
            {
                ExAttr e = new ExAttr();
                e.Name = buildingvalue.ToString();
                currentAttributes.Add(e);
                currentState = new StateFunction(State220);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                ExAttr e = new ExAttr();
                e.Name = buildingvalue.ToString();
                currentAttributes.Add(e);
                // An attribute with no '=' gets a null value, while "name=>" gets an empty string,
                // so callers can tell the two apart.
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = ExITagType.OpenClose;
                currentState = new StateFunction(State250);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                ExAttr e = new ExAttr();
                e.Name = buildingvalue.ToString();
                currentAttributes.Add(e);
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = ExITagType.Open;
                currentStateIsStateBase = false;
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameChar(c))
            {
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Append(c);
                currentState = new StateFunction(State200);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State210
        /// </summary>
        private StateResult State210(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State210);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '=')
            {
                currentState = new StateFunction(State220);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (IsValidNameStartChar(c) || c == ';' || c == '?')
            {
                // A bare attribute followed by another name keeps a null value.
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = new StateFunction(State200);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = ExITagType.OpenClose;
                currentState = new StateFunction(State250);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = null;
                buildingvalue.Length = 0;
                currentInlineTag.Type = ExITagType.Open;
                currentStateIsStateBase = false;
                return StateResult.EndSuccess;
            }
            return StateResult.EndError;
        }

        /// <summary>
        /// State220
        /// </summary>
        private StateResult State220(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State220);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '\'' || c == '\"')
            {
                currentAttrQuote = c;
                buildingvalue.Length = 0;
                currentState = new StateFunction(State230);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                // "name=" directly followed by '>' is kept as an empty value, not as an error.
                currentAttributes[currentAttributes.Count - 1].Value = "";
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else if (c == '/')
            {
                // An unquoted value that starts with '/' may be a self-closing slash or part of
                // the value; State222 decides which by looking at the next character.
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = new StateFunction(State222);
                currentStateIsStateBase = false;
                // The resource string is formatted with the attribute name, the tag name, the line
                // and the column, in that order, so it must use placeholders {0} to {3}.
                errormessage = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.IncorrectlySeparatedAttribute");
                erroratts = new string[4];
                erroratts[0] = currentAttributes[currentAttributes.Count - 1].Name;
                erroratts[1] = currentInlineTag.Name;
                erroratts[2] = this.line.ToString();
                erroratts[3] = this.column.ToString();
                errormessage = String.Format(errormessage, this.erroratts);
                errorlog.AppendLine(errormessage);
                errorlog.AppendLine();
                return StateResult.Ready;
            }
            else
            {
                buildingvalue.Length = 0;
                errormessage = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.IncorrectlySeparatedAttribute");
                erroratts = new string[4];
                erroratts[0] = currentAttributes[currentAttributes.Count - 1].Name;
                erroratts[1] = currentInlineTag.Name;
                erroratts[2] = this.line.ToString();
                erroratts[3] = this.column.ToString();
                errormessage = String.Format(errormessage, this.erroratts);
                errorlog.AppendLine(errormessage);
                errorlog.AppendLine();
                buildingvalue.Append(c);
                currentState = new StateFunction(State223);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State222
        /// </summary>
        private StateResult State222(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State222WS);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.OpenClose;
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else
            {
                // The '/' was not the end of the tag, so it is put back into the unquoted value
                // before the current char.
                buildingvalue.Append('/');
                buildingvalue.Append(c);
                currentState = new StateFunction(State223);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State222WS
        /// </summary>
        private StateResult State222WS(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State222WS);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentInlineTag.Type = ExITagType.OpenClose;
                buildingvalue.Length = 0;
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                currentState = new StateFunction(State020);
                currentStateIsStateBase = false;
                return StateResult.EndError;
            }
            else
            {
                // A '/' followed by whitespace and then a new attribute name is taken as the end
                // of the previous unquoted value.
                buildingvalue.Append('/');
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = new StateFunction(State200);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State223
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
                currentState = new StateFunction(State222);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '<')
            {
                // A '<' inside an unquoted value ends the tag as malformed; the raw text is
                // returned as text.
                buildingvalue.Append(c);
                currentState = new StateFunction(State020);
                currentStateIsStateBase = false;
                return StateResult.EndError;
            }
            else if (CharType.IsWhiteSpace(c))
            {
                currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                currentState = new StateFunction(State260);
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
        /// State230
        /// </summary>
        private StateResult State230(char c)
        {
            safebuffer.Append(c);
            if (c == currentAttrQuote)
            {
                bool allow = true;
                if (AcceptCrazyASPAttributes)
                {
                    // State230 is an 'attribute value' state. The only way
                    // we can get here is to read a quote char. This 
                    // means, there was another quote somewhere before that.
                    // We are still inside the attribute, if the unclosed '<%' or 
                    // another scriptMarkerChar
                    string temp = buildingvalue.ToString();
                    // With several script markers an attribute may hold "<% ... %>" code with
                    // quotes inside. A matching quote only closes the value when the last "<%" has
                    // been closed by a later "%>".
                    int markbeg = temp.LastIndexOf("<%");
                    int markend = temp.LastIndexOf("%>");
                    if (markbeg > markend)
                    {
                        // We have not reached the end of crazy code.
                        allow = false;
                    }
                }
                if (allow)
                {
                    // The quotes are not stored in the value, but safebuffer keeps them for the
                    // echo.
                    currentAttributes[currentAttributes.Count - 1].Value = buildingvalue.ToString();
                    currentState = new StateFunction(State240);
                    currentStateIsStateBase = false;
                    return StateResult.Ready;
                }
            }
            buildingvalue.Append(c);
            currentState = new StateFunction(State230);
            currentStateIsStateBase = false;
            return StateResult.Ready;
        }

        /// <summary>
        /// State240
        /// </summary>
        private StateResult State240(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State260);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentInlineTag.Type = ExITagType.OpenClose;
                currentState = new StateFunction(State250);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = new StateFunction(State200);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }

        /// <summary>
        /// State250
        /// </summary>
        private StateResult State250(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State250);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            return StateResult.EndError;
        }

        /// <summary>
        /// State260
        /// </summary>
        private StateResult State260(char c)
        {
            safebuffer.Append(c);
            if (Char.IsWhiteSpace(c))
            {
                currentState = new StateFunction(State260);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '/')
            {
                currentInlineTag.Type = ExITagType.OpenClose;
                currentState = new StateFunction(State250);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
            else if (c == '>')
            {
                return StateResult.EndSuccess;
            }
            else if (!IsValidNameStartChar(c) && c != ';' && c != '?')
            {
                return StateResult.EndError;
            }
            else
            {
                buildingvalue.Length = 0;
                buildingvalue.Append(c);
                currentState = new StateFunction(State200);
                currentStateIsStateBase = false;
                return StateResult.Ready;
            }
        }


        /// <summary>
        /// This function gets the buildingvalue and extracts the valuestate from it. It also transforms the buildingvalue to CompleteXML, value, and
        /// name.
        /// </summary>
        private void UpdateStateVariables()
        {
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
                case RentaZoXmlReaderStates.sbase:
                    fullvalue.Append(buildingvalue);
                    // For text, script and DTD events name (and sometimes value) are set to null,
                    // so Name/Value on such events throw until UpdateStateVariables recreates the
                    // builders on the next Read.
                    name = null;
                    value.Append(buildingvalue);
                    break;
                case RentaZoXmlReaderStates.sentity:
                    fullvalue.Append(buildingvalue);
                    if (buildingvalue.Length >= 2)
                    {
                        // The leading '&' and trailing ';' are stripped; "&amp;" gives "amp". An
                        // entity cut off at end of input is handled as text before this point.
                        name.Append(buildingvalue.ToString().Substring(1, buildingvalue.Length - 2));
                        value.Append(buildingvalue.ToString().Substring(1, buildingvalue.Length - 2));
                    }
                    break;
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
                case RentaZoXmlReaderStates.scomment:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    if (buildingvalue.Length >= 7)
                    {
                        // A comment event is "<!--" + text + "-->": 4 leading and 3 trailing
                        // chars, 7 in total; "<!--ab-->" gives "ab".
                        value.Append(buildingvalue.ToString().Substring(4, buildingvalue.Length - 7));
                    }
                    break;
                case RentaZoXmlReaderStates.sconditionalcomment:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    if (buildingvalue.Length >= 5)
                    {
                        // The 3 leading chars are "<![" and the 2 trailing ones "]>", 5 in total;
                        // "<![if IE]>" gives "if IE".
                        value.Append(buildingvalue.ToString().Substring(3, buildingvalue.Length - 5));
                    }
                    break;
                case RentaZoXmlReaderStates.scdata:
                    fullvalue.Append(buildingvalue);
                    name = null;
                    if (buildingvalue.Length >= 12)
                    {
                        // "<![CDATA[" is 9 chars and "]]>" is 3, 12 in total; "<![CDATA[x]]>"
                        // gives "x".
                        value.Append(buildingvalue.ToString().Substring(9, buildingvalue.Length - 12));
                    }
                    break;
                // Tags are echoed from safebuffer, which holds the raw tag text, because
                // buildingvalue is reused for the name and attribute pieces while the tag is
                // parsed.
                case RentaZoXmlReaderStates.stag:
                    // During this two states, we have to get the complete tag in order to be
                    // able to echo it.
                    fullvalue.Append(safebuffer.ToString());
                    name.Append(currentInlineTag.Name);
                    value = null;
                    break;
                default:
                    throw new Exception("Illegal valuestate value.");
            }

            // Only a script event seen before any non-whitespace output can be the XML
            // declaration; after "<?"/"?>" are removed, "<?xml version...?>" trims to text
            // starting with "xml".
            if (!firstNonWsFound && valuestate == RentaZoXmlReaderStates.sscript)
            {
                /* First script might be the xml declaration. */
                string trimmed = this.FullValue.Replace("<?", "").Replace("?>", "").Trim();
                this.IsXmlDeclaration = trimmed.Length >= 3 && trimmed.Substring(0, 3).ToLowerInvariant() == "xml";
            }
            else
            {
                this.IsXmlDeclaration = false;
            }

            // The condition holds once the current event holds at least one non-whitespace
            // character, so later scripts are never taken as the declaration.
            if (!firstNonWsFound && this.fullvalue.Length - this.FullValue.TrimStart().Length < this.fullvalue.Length)
            {
                firstNonWsFound = true;
            }

            safebuffer.Length = 0;
        }

        private bool firstNonWsFound;

        /// <summary>
        /// Stops reading in three cases. First, a read that started in base text stops once a
        /// non-base state begins after the first round, so the text before '&lt;' or '&amp;'
        /// becomes its own event. Second, a construct that began on the very first character ends
        /// when base state is reached again. Third, a read that started inside a construct ends
        /// when it returns to base.
        /// </summary>
        private bool StopReading(bool startingstateIsStateBase, bool afteroneroundIsStateBase)
        {
            if (startingstateIsStateBase)
            {
                if (afteroneroundIsStateBase && !currentStateIsStateBase)
                {
                    return true;
                }
            }

            if (startingstateIsStateBase && !afteroneroundIsStateBase && currentStateIsStateBase)
            {
                return true;
            }

            if (!startingstateIsStateBase && currentStateIsStateBase)
            {
                return true;
            }

            return false;

        }

        //--------------------- the C# 1.0 interface --------------------
        /// <summary>
        /// Gets true when the reader is at the end of the text document.
        /// </summary>
        public bool EOF
        {
            get
            {
                if (orig == null) return true;

                return orig.EndOfStream && peekChar < 0;
            }
        }

        /// <summary>
        /// Gets true if this reader managed to build a valid event tree from the text.
        /// </summary>
        public bool Valid
        {
            get
            {
                return valid;
            }
        }

        /// <summary>
        /// The valuestate is the current state of the reader.
        /// </summary>
        public RentaZoXmlReaderStates State
        {
            get
            {
                return valuestate;
            }
        }

        /// <summary>
        /// Gets whether the current event is the XML declaration at the beginning of the document.
        /// </summary>
        public bool IsXmlDeclaration { get; private set; }

        // Close the file internally.
        public void Close()
        {
            if (nextStateReader != null)
            {
                nextStateReader.Close();
            }
            // Errors while closing are ignored, because Close also runs from the finalizer.
            try
            {
                if (orig != null)
                {
                    orig.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Object destructor - ensures that we have closed the file.
        /// </summary>
        ~RentaZoXmlReader()
        {
            Close();
        }

        /// <summary>
        /// Disposes this instance of this class.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// <para>Try all our best to determine the encoding of this text file.</para>
        /// <para>You might not get a proper response if the file is great and XML-unfriendly.</para>
        /// </summary>
        /// <param name="filename">Path on the disk</param>
        /// <param name="useUTF8asDefault">
        /// <para>If the file is great and Latin-like, we think UTF8 is a better default than Ascii, which is the default that the .Net framework uses.
        /// With parameter the client can define this.</para>
        /// </param>
        /// <returns>
        /// Returns <b>null</b> if can't determine the charset from the file, and the name of the BodyName of the charset if we succeeded in determining it.
        /// </returns>
        public static string DetermineEncoding(string filename, bool useUTF8asDefault)
        {
            string encoding;

            // Each candidate encoding is tried in turn on the same file; the first one under which
            // the declaration can be read wins, so ASCII-compatible files resolve on the first
            // pass.
            encoding = DetermineEncoding(filename, System.Text.Encoding.ASCII);
            if (encoding != null)
            {
                return encoding;
            }

            encoding = DetermineEncoding(filename, System.Text.Encoding.UTF7);
            if (encoding != null)
            {
                return encoding;
            }

            encoding = DetermineEncoding(filename, System.Text.Encoding.UTF8);
            if (encoding != null)
            {
                return encoding;
            }

            encoding = DetermineEncoding(filename, System.Text.Encoding.Unicode);
            if (encoding != null)
            {
                return encoding;
            }

            encoding = DetermineEncoding(filename, System.Text.Encoding.BigEndianUnicode);
            if (encoding != null)
            {
                return encoding;
            }

            encoding = DetermineEncoding(filename, System.Text.Encoding.UTF32);
            if (encoding != null)
            {
                return encoding;
            }

            if (useUTF8asDefault)
            {
                return System.Text.Encoding.UTF8.BodyName;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// <para>Get the XMLheader of some file.</para>
        /// </summary>
        /// <param name="filepath">The name of the input file.</param>
        /// <param name="enc">The encoding to try out. Other encoding could be used.</param>
        /// <returns>
        /// <para>
        /// Returns <b>null</b> if didn't recognize the charset and the name of the BodyName of the charset if we succeeded in determining it.
        /// </para>
        /// </returns>
        public static string DetermineEncoding(string filepath, System.Text.Encoding enc)
        {
            // The reader is disposed on every return path, so the file handle is released even
            // when an exception is swallowed below.
            using (RentaZoXmlReader orig = new RentaZoXmlReader(filepath, enc, false))
            {
                if (!orig.Valid)
                {
                    return null;
                }
                try
                {
                    while ((orig.State == RentaZoXmlReaderStates.sbase || orig.State == RentaZoXmlReaderStates.sscript) && !orig.EOF)
                    {
                        if (orig.State == RentaZoXmlReaderStates.sscript)
                        {
                            string xmlDeclaration = orig.FullValue.ToString();
                            int xmltextligpos = xmlDeclaration.IndexOf("encoding");
                            if (xmltextligpos < 0)
                            {
                                return null;
                            }
                            // Only the first "encoding" in the script is used; the value is either
                            // the text inside the following quotes or the text up to whitespace or
                            // '?' when unquoted.
                            xmlDeclaration = xmlDeclaration.Remove(0, xmltextligpos + "encoding".Length);
                            xmlDeclaration = xmlDeclaration.Trim();
                            if (xmlDeclaration[0] != '=')
                            {
                                return null;
                            }

                            xmlDeclaration = xmlDeclaration.Remove(0, 1);
                            xmlDeclaration = xmlDeclaration.Trim();
                            if (xmlDeclaration.Length == 0)
                            {
                                return null;
                            }

                            string result = "";
                            char c = xmlDeclaration[0];
                            if (c == '\'' || c == '"')
                            {
                                for (int i = 1; i < xmlDeclaration.Length; i++)
                                {
                                    if (xmlDeclaration[i] == c)
                                    {
                                        break;
                                    }
                                    result = result + xmlDeclaration[i];
                                }
                            }
                            else
                            {
                                for (int i = 0; i < xmlDeclaration.Length; i++)
                                {
                                    if (Char.IsWhiteSpace(xmlDeclaration[i]) || xmlDeclaration[i] == '?')
                                    {
                                        break;
                                    }
                                    result = result + xmlDeclaration[i];
                                }
                            }
                            return result;
                        }

                        // A false return means 1500 chars passed with no event change, so the file
                        // is treated as having no usable header.
                        if (!orig.Read(1500))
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
        /// DTD on other namespaces, and the SOURCE namespace at the same time, are not good. But each of them can be source namespaces.
        /// This method finds the name of the SYSTEM dtd, and, if not found, try to find it in the PUBLIC dtd.
        /// </summary>
        /// <param name="filepath">The path of the document to analyze.</param>
        /// <returns>If found, the name of the dtd.</returns>
        public static string GetDTDName(string filepath)
        {
            string result;

            result = GetDTDName(filepath, System.Text.Encoding.ASCII);
            if (result != null)
            {
                return result;
            }

            result = GetDTDName(filepath, System.Text.Encoding.UTF7);
            if (result != null)
            {
                return result;
            }

            result = GetDTDName(filepath, System.Text.Encoding.UTF8);
            if (result != null)
            {
                return result;
            }

            result = GetDTDName(filepath, System.Text.Encoding.Unicode);
            if (result != null)
            {
                return result;
            }

            result = GetDTDName(filepath, System.Text.Encoding.BigEndianUnicode);
            if (result != null)
            {
                return result;
            }

            result = GetDTDName(filepath, System.Text.Encoding.UTF32);
            if (result != null)
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Get the name of the DTD of a document (in any XML-like language.)
        /// </summary>
        /// <param name="filepath">The path of the document to check whether valid or not.</param>
        /// <param name="enc">The encoding of the document (one assumes it.)</param>
        /// <returns>Name or <b>null</b> if can't find the SYSTEM for the dtd.</returns>
        public static string GetDTDName(string filepath, System.Text.Encoding enc)
        {
            using (RentaZoXmlReader orig = new RentaZoXmlReader(filepath, enc, false))
            {
                if (!orig.Valid)
                {
                    return null;
                }
                try
                {
                    // The search stops at the first tag, since a DOCTYPE has to come before the
                    // root element.
                    while (orig.State != RentaZoXmlReaderStates.stag && !orig.EOF)
                    {
                        if (orig.State == RentaZoXmlReaderStates.sdtd)
                        {
                            // The declaration is upper-cased, so the returned DTD names are upper
                            // case too, and ".DTD" is matched in upper case below.
                            string DTDDecl = orig.FullValue.ToString().ToUpper(CultureInfo.InvariantCulture);
                            int doctype = DTDDecl.IndexOf("<!DOCTYPE");
                            if (doctype < 0)
                            {
                                return null;
                            }

                            int system = DTDDecl.IndexOf("SYSTEM");
                            int pub = DTDDecl.IndexOf("PUBLIC");
                            if (system < 0 && pub < 0)
                            {
                                return null;
                            }

                            string Def = null;
                            // Checked as > 0 rather than >= 0; a declaration string starts with
                            // "<!DOCTYPE", so "SYSTEM" can never be at index 0 there.
                            if (system > 0)
                            {
                                int tmppos1 = 0;
                                int tmppos2 = 0;
                                // The SYSTEM literal is the first quoted string after the keyword;
                                // only a file name ending in ".dtd" is reported, without that
                                // extension.
                                RentaZoXmlReader.getQuotePositions(DTDDecl, system, out tmppos1, out tmppos2);
                                if (tmppos1 < 0 || tmppos2 < 0)
                                {
                                    return null;
                                }
                                Def = DTDDecl.Substring(tmppos1 + 1, tmppos2 - tmppos1 - 1);

                                string extension = "";
                                string dtdname = System.IO.Path.GetFileName(Def);
                                extension = System.IO.Path.GetExtension(dtdname).ToLower(CultureInfo.InvariantCulture);
                                if (extension == ".dtd")
                                {
                                    return System.IO.Path.GetFileNameWithoutExtension(dtdname);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                int tmppos1 = 0;
                                int tmppos2 = 0;
                                // After PUBLIC the first quoted string is the public id; the
                                // second quoted string, searched from just after it, is the system
                                // literal used here.
                                RentaZoXmlReader.getQuotePositions(DTDDecl, pub, out tmppos1, out tmppos2);

                                if (tmppos1 < 0 || tmppos2 < 0)
                                {
                                    return null;
                                }

                                RentaZoXmlReader.getQuotePositions(DTDDecl, tmppos2 + 1, out tmppos1, out tmppos2);

                                if (tmppos1 < 0 || tmppos2 < 0)
                                {
                                    return null;
                                }

                                Def = DTDDecl.Substring(tmppos1 + 1, tmppos2 - tmppos1 - 1);

                                Uri addres = null;

                                try
                                {
                                    addres = new Uri(Def);
                                }
                                catch (UriFormatException)
                                {
                                    // This one is not an URI. Return the string up until .DTD
                                    // only considering the last 4 chars

                                    string result = Def;
                                    // Strips a trailing ".DTD"; for "XHTML1.DTD" this gives
                                    // "XHTML1". A literal that is not a valid URI is used as-is.
                                    if (result.LastIndexOf(".DTD") == result.Length - 4 && result.Length >= 4)
                                    {
                                        result = result.Substring(0, result.Length - 4);
                                    }
                                    return result;

                                }

                                if (addres.Segments != null && addres.Segments.Length > 0)
                                {
                                    // For a URI the last path segment is taken, so
                                    // ".../DTD/xhtml1-strict.dtd" gives "XHTML1-STRICT" after
                                    // upper-casing.
                                    string result = addres.Segments[addres.Segments.Length - 1];
                                    if (result.LastIndexOf(".DTD") == result.Length - 4 && result.Length >= 4)
                                    {
                                        result = result.Substring(0, result.Length - 4);
                                    }
                                    return result;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        if (!orig.Read(1500))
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
        /// Get the positions of "", '' or '""' fragments in a string.
        /// </summary>
        /// <param name="text">The string to analyze.</param>
        /// <param name="startIndex">Can't look for it before index..</param>
        /// <param name="pos1">gets "-1" or returns the index of the first.</param>
        /// <param name="pos2">gets "-1" or returns the index of the second.</param>
        public static void getQuotePositions(string text, int startIndex, out int pos1, out int pos2)
        {
            char[] charsToCheck = new char[] { '\'', '"' };
            // When no quote is found pos1 is -1, and text[pos1] throws; callers rely on the
            // surrounding catch and get null back.
            pos1 = text.IndexOfAny(charsToCheck, startIndex);
            pos2 = text.IndexOf(text[pos1], pos1 + 1);
        }

        public static List<string> GetUsedNamespaces(string fileName)
        {
            List<string> namespaces = new List<string>();
            // The first encoding under which any xmlns attribute is found wins; an empty list
            // means none of them found one.
            namespaces = GetUsedNamespaces(fileName, Encoding.ASCII);
            if (namespaces.Count > 0) return namespaces;
            namespaces = GetUsedNamespaces(fileName, Encoding.UTF7);
            if (namespaces.Count > 0) return namespaces;
            namespaces = GetUsedNamespaces(fileName, Encoding.UTF8);
            if (namespaces.Count > 0) return namespaces;
            namespaces = GetUsedNamespaces(fileName, Encoding.Unicode);
            if (namespaces.Count > 0) return namespaces;
            namespaces = GetUsedNamespaces(fileName, Encoding.BigEndianUnicode);
            if (namespaces.Count > 0) return namespaces;
            namespaces = GetUsedNamespaces(fileName, Encoding.UTF32);
            if (namespaces.Count > 0) return namespaces;
            return namespaces;
        }

        private static List<string> GetUsedNamespaces(string fileName, Encoding encoding)
        {
            using (RentaZoXmlReader reader = new RentaZoXmlReader(fileName, encoding, false))
            {
                List<string> result = new List<string>();
                if (!reader.Valid) return result;

                try
                {
                    // Only tags starting in roughly the first 1500 bytes of the base stream are
                    // checked; Position counts bytes buffered by the StreamReader, not characters
                    // read.
                    while (!reader.EOF && reader.Position < 1500)
                    {
                        if (reader.State == RentaZoXmlReaderStates.stag)
                        {
                            ExITag tag = reader.Tag;
                            foreach (ExAttr att in tag.Attributes)
                            {
                                if (att.Name.IndexOf("xmlns") == 0)
                                {
                                    string sameService = att.Value;
                                    // The default namespace is moved to the front so it always
                                    // comes first in the list; prefixed namespaces keep document
                                    // order with no duplicates.
                                    if (att.Name == "xmlns")
                                    {
                                        if (result.Contains(sameService))
                                        {
                                            result.Remove(sameService);
                                        }
                                        result.Insert(0, sameService);
                                    }
                                    if (!result.Contains(sameService))
                                    {
                                        result.Add(sameService);
                                    }
                                }
                            }
                        }
                        if (!reader.Read(1500))
                        {
                            return result;
                        }
                    }
                    return result;
                }
                catch
                {
                    return result;
                }
            }
        }

        public static string DetermineEncodingByBOM(string filePath)
        {
            using (System.IO.BinaryReader binReader = new System.IO.BinaryReader(System.IO.File.OpenRead(filePath)))
            {
                byte[] four = binReader.ReadBytes(4);
                if (four.Length >= 4)
                {
                    // A 4-byte UTF-32 mark must be tested before the 2-byte UTF-16 ones, because
                    // the little-endian UTF-32 mark starts with the UTF-16 LE mark.
                    if (four[0] == 0xFF && four[1] == 0xFE && four[2] == 0x00 && four[3] == 0x00)
                        return Encoding.GetEncoding(12000).BodyName;
                    if (four[0] == 0x00 && four[1] == 0x00 && four[2] == 0xFE && four[3] == 0xFF)
                        return Encoding.GetEncoding(12001).BodyName;
                }
                if (four.Length >= 3 && four[0] == 0xEF && four[1] == 0xBB && four[2] == 0xBF)
                    return Encoding.UTF8.BodyName;
                if (four.Length >= 2)
                {
                    if (four[0] == 0xFE && four[1] == 0xFF)
                        return Encoding.BigEndianUnicode.BodyName;
                    if (four[0] == 0xFF && four[1] == 0xFE)
                        return Encoding.Unicode.BodyName;
                }
            }
            return null;
        }

    }
}
