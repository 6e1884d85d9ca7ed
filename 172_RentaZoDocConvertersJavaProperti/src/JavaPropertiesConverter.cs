/*
 * Converts Java properties files into segmentable text on import and rebuilds them on export. On
 * import, OpenDocument settles the encodings and opens an intermediate ".mrd" file. GetNextChar
 * pulls lines through GetNextCharFromFile, which copies comments, blank lines and filtered-out
 * properties straight into that file and turns each selected value into marked text, queueing
 * inline tag values that FillTag consumes in the same order. ReplaceCurrentSegmentPartWithID
 * writes each segment part into the intermediate file as literal text or as a reference.
 * ExportDocument reads that file back, swaps each reference for the translated text with its tags
 * restored, and writes the target in the output encoding.
 */
using RentaZo.CoreStructures;
using RentaZo.Common.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using EntityGroups = RentaZo.DocConverterFramework.Sdk.XmlUtils.EntityGroups;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.Globalization;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.JavaProperties
{
    /// <summary>
    /// The actual Java property converter
    /// </summary>
    public class JavaPropertiesConverter : CharacterBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "Java Property Files (*.properties)";
        private StringBuilder textBuffer = new StringBuilder();
        private string origFilePath;
        private string segmentedFilePath;
        private StreamReader inputStream;
        private StreamWriter outputStream;
        /// <summary>
        /// Queue of inline tag values in the order their markers were emitted; FillTag takes and
        /// removes the first entry, so tags must be filled in marker order.
        /// </summary>
        private List<ITagEntry> ITagValueBuffer = new List<ITagEntry>();
        /// <summary>
        /// Characters already produced by GetNextCharFromFile but not yet returned by GetNextChar.
        /// </summary>
        private StringBuilder GetNextCharReturnBuffer = new StringBuilder();
        private UnicodeEncoding unicodeEncoder = new UnicodeEncoding();

        protected JavaPropertiesFilterConfiguration config = new JavaPropertiesFilterConfiguration();

        private StringBuilder exportBuffer = new StringBuilder();
        /// <summary>
        /// Name of the property whose value is being read, or null when the current line is not
        /// segmented; it is kept across split continuation lines and reported with each segment
        /// part.
        /// </summary>
        string currentProperyNameContext = "";
        /// <summary>
        /// Line ending of the most recently read physical line, written once by WriteLineToStream
        /// and then cleared.
        /// </summary>
        private string currentLineEndOfLineEndingChars;
        private string currentFile;
        /// <summary>
        /// Characters that may follow a backslash when DropInvalidBackslashes is on; any other
        /// escape loses its backslash.
        /// </summary>
        private char[] validEscChars = new char[] { 'b' ,'t' ,'n' ,'f' ,'r' ,'u' ,'\\'};
        /// <summary>
        /// True when the previous line ended in a continuation backslash that
        /// SegmentBreakAtLineBreaks kept as a separate line, so the next line continues the same
        /// property instead of starting a new one.
        /// </summary>
        private bool ContinuationLine;
        public override String ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return this.config;
            }
            set
            {
                // A configuration of any other type yields null through the as-cast.
                this.config = value as JavaPropertiesFilterConfiguration;
            }
        }

        public JavaPropertiesFilterConfiguration Config
        {
            get { return config; }
        }
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // Code page keys are generated first so the input encoding can be matched against
            // them.
            JavaPropertiesFilterConfiguration config = new JavaPropertiesFilterConfiguration();
            config.GenerateCodePages();
            Object[] keys = new object[config.CodePageKeys.Count];
            config.CodePageKeys.CopyTo(keys, 0);
            for (int i = 0; i != config.CodePageKeys.Count; i++)
            {
                // Because && binds tighter than ||, this picks the first key containing "UTF-8"
                // when no input encoding is set, or otherwise the key equal to the stored name
                // ignoring case, which replaces the stored string with the key's exact spelling;
                // if nothing matches, the stored value stays as it was.
                if ((config.InputEncodingString == null && config.CodePageKeys[i].ToString().IndexOf("UTF-8", StringComparison.InvariantCultureIgnoreCase) != -1 ||
                    config.CodePageKeys[i].ToString().Equals(config.InputEncodingString, StringComparison.InvariantCultureIgnoreCase)))
                {
                    config.InputEncodingString = config.CodePageKeys[i].ToString();
                    break;
                }
            }
            return config;
        }

        public override string ToString()
        {
            return "Java Property Filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is JavaPropertiesFilterConfiguration;
        }

        /// <summary>
        /// will create the first 250 lines using the encoding set in config.
        /// </summary>
        public string CreatePreviewWithCurrentEncoding(String previewFile)
        {
            // Without an input encoding or a file name no preview is produced.
            if (this.Config.InputEncoding == null)
            {
                return String.Empty;
            }
            if(previewFile == null)
            {
                return string.Empty;
            }

            StringBuilder buffer = new StringBuilder();
            int count = 0;
            String line = String.Empty;

            try
            {
                using (FileSystemStream inputStreamFile = FileSystem.File.OpenRead(previewFile))
                {
                    using (StreamReader reader = new StreamReader(inputStreamFile, this.Config.InputEncoding, false))
                    {
                        // Lines are re-joined with CRLF whatever their original ending, and
                        // reading stops after the 250th line.
                        while ((line = reader.ReadLine()) != null)
                        {
                            buffer.Append(line);
                            buffer.Append("\r\n");
                            if (++count == 250)
                                break;
                        }
                    }
                }
            }
            catch (ArgumentNullException)
            {
            }
            // An ArgumentNullException during reading is swallowed, leaving the lines read so far;
            // NUL characters are then replaced with a visible CJK character.
            buffer.Replace('\0', '香');
            return buffer.ToString();
        }
        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            this.Progress = 0;
            this.MaxProgress = 0;

            origFilePath = filePath;
            // ExportDocument builds this same path to read the intermediate file back, so both
            // must stay in step.
            segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";

            IDirectoryInfo dInfo = FileSystem.DirectoryInfo.New(workingDirectory);
            if (!dInfo.Exists)
                dInfo.Create();

            try
            {
                // A configured input encoding is used as given, without byte order mark detection.
                if(this.Config.InputEncoding != null)
                {
                    this.inputStream = new StreamReader(FileSystem.File.OpenRead(filePath), this.Config.InputEncoding, detectEncodingFromByteOrderMarks: false);
                }
                else
                {
                    // With no input encoding configured, the first read lets the reader pick up a
                    // byte order mark. The detected encoding is stored, this reader is closed,
                    // and the file is opened again with that encoding.
                    this.inputStream = new StreamReader(FileSystem.File.OpenRead(filePath), System.Text.Encoding.UTF8, detectEncodingFromByteOrderMarks:true);
                    this.inputStream.Read();
                    this.Config.InputEncoding = inputStream.CurrentEncoding;
                    inputStream.Close();
                    this.inputStream = new StreamReader(FileSystem.File.OpenRead(filePath), this.Config.InputEncoding, detectEncodingFromByteOrderMarks: true);
                }

                Boolean bom;
                // A separate read of the raw bytes decides whether the file starts with a byte
                // order mark.
                using (var stream = FileSystem.File.OpenRead(filePath))
                {
                    bom = RentaZoXmlReader.DetermineEncodingByBOM(stream) != null;
                }
                // When no output encoding was chosen and the input has no BOM, the Unicode
                // families are mirrored into BOM-less output encodings: code pages 12000 and 12001
                // to little- and big-endian UTF-32, UTF-8 to UTF-8, and big- and little-endian
                // UTF-16 to their matching forms. Other encodings leave the output encoding
                // untouched, but HasBom is cleared in every case.
                if (!Config.OutputEncodingIsSet && !bom)
                {
                    if (Config.InputEncoding.BodyName == System.Text.Encoding.GetEncoding(12000).BodyName)
                        Config.OutputEncoding = new UTF32Encoding(false, false);
                    else if (Config.InputEncoding.BodyName == System.Text.Encoding.GetEncoding(12001).BodyName)
                        Config.OutputEncoding = new UTF32Encoding(true, false);
                    else if (Config.InputEncoding.BodyName == System.Text.Encoding.UTF8.BodyName)
                        Config.OutputEncoding = new UTF8Encoding(false);
                    else if (Config.InputEncoding.BodyName == System.Text.Encoding.BigEndianUnicode.BodyName)
                        Config.OutputEncoding = new UnicodeEncoding(true, false);
                    else if (Config.InputEncoding.BodyName == System.Text.Encoding.Unicode.BodyName)
                        Config.OutputEncoding = new UnicodeEncoding(false, false);
                    Config.HasBom = false;
                }
                // The intermediate file is always UTF-8, matching the reader ExportDocument opens
                // on it.
                outputStream = new StreamWriter(FileSystem.File.Create(segmentedFilePath), System.Text.Encoding.UTF8);
            }
            catch (Exception ex) // поймать исключение
            {
                string message = ex.Message;
                // On failure whichever streams were opened are closed before the exception is
                // rethrown.
                if (inputStream != null)
                    inputStream.Close();
                if (outputStream != null)
                    outputStream.Close();
                throw;
            }
            IFileInfo fileInfo = FileSystem.FileInfo.New(origFilePath);
            // The byte length of the input bounds the progress, while ProgressN is advanced by
            // characters read.
            this.MaxProgress = (int)fileInfo.Length;
            // Each import starts outside any continuation.
            ContinuationLine = false;
        }

        public override char GetNextChar()
        {
            // An empty string from GetNextCharFromFile, as for a property with no value, makes the
            // loop read on; only a non-empty result ends it.
            while (GetNextCharReturnBuffer.Length == 0)
            {
                String tempStr = GetNextCharFromFile();
                if (tempStr.Length == 1 && tempStr[0] == '\uE033')
                    tempStr = tempStr + tempStr;
                GetNextCharReturnBuffer.Append(tempStr);
            }

            char c = GetNextCharReturnBuffer[0];
            GetNextCharReturnBuffer.Remove(0, 1);
            return c;
        }

        /// <summary>
        /// Returns the property name with backslash escapes resolved and sets i to the index where
        /// the value starts. Leading whitespace is skipped; the name ends at '=', ':' or
        /// whitespace, and whitespace followed by '=' or ':' is consumed together with the spaces
        /// after it. Example "key = value": the space at index 3 ends "key", the '=' at 4 is
        /// consumed, the space at 5 skipped, so i is 6. A name that starts with a separator returns
        /// null.
        /// </summary>
        private string GetPropertyName(String line, out int i)
        {
            StringBuilder propertyName = new StringBuilder();
            i = 0;
            for (; ; )
            {
                // With no separator the whole line is returned as the name and i equals its
                // length, so the value is empty; "key" gives "key" and 3.
                if (i >= line.Length)
                    return line;

                char ch = line[i++];
                bool spaceAtTheEndOfPropertyName = false;

                if (Char.IsWhiteSpace(ch))
                {
                    if (propertyName.Length == 0)
                        continue;
                    spaceAtTheEndOfPropertyName = true;
                }

                if (ch == '\\')
                {
                    // An escaped character, such as "\=" or "\ ", is kept without its backslash
                    // and never ends the name.
                    propertyName.Append(line[i++]);
                }
                else if ((ch == '=' || ch == ':') || spaceAtTheEndOfPropertyName)
                {
                    while (i < line.Length && Char.IsWhiteSpace(line[i]))
                        i++;

                    if ((i < line.Length) && spaceAtTheEndOfPropertyName)
                    {
                        ch = line[i];
                        if (ch == '=' || ch == ':')
                        {
                            i++;
                            while (i < line.Length && Char.IsWhiteSpace(line[i]))
                                i++;
                        }
                    }
                    if (propertyName.Length == 0)
                        return null;
                    return propertyName.ToString();
                }
                else
                    propertyName.Append(ch);
            }
        }


        /// <summary>
        /// Matches a property name against one filter entry, ignoring case, where '*' may stand
        /// only at the start and/or the end: "*x*" means contains, "x*" starts with, "*x" ends
        /// with, and no star means equal. A lone "*" becomes an empty filter with both flags set,
        /// so IndexOf finds it in every name.
        /// </summary>
        private bool IsPropertyMatchingFilter(string pname, string filter)
        {
            bool startStar = filter[0] == '*';
            bool endStar = filter[filter.Length -1] == '*';
            if (startStar)
                filter = filter.Substring(1);
            if (endStar && filter.Length > 0)
                filter = filter.Substring(0, filter.Length - 1);
            pname = pname.ToLower(CultureInfo.InvariantCulture);
            filter = filter.ToLower(CultureInfo.InvariantCulture);
            
            // A name shorter than the filter can never match, which also keeps the Substring calls
            // below in range.
            if(pname.Length < filter.Length)
                return false;

            if (startStar && endStar)
            {
                int startpos = pname.IndexOf(filter);
                return startpos > -1;
            }
            else if(!startStar && !endStar)
                return pname == filter;
            else if(!startStar && endStar)
                return pname.Substring(0, filter.Length) == filter;
            else if(startStar && !endStar)
                return pname.Substring(pname.Length - filter.Length) == filter;
            return false;
        }

        //Determines if the property should be segmented according to the config file.
        private bool IsPropertyValidForCurrentConfig(String pname)
        {
            // In exclude mode a name passes unless some entry matches it; in include mode it
            // passes only if some entry matches, so an empty list segments everything in the first
            // mode and nothing in the second.
            if (config.ExcludePropNamesInList)
            {
                foreach (string entry in (config.PropertyNameList))
                {
                    if (IsPropertyMatchingFilter(pname, entry))
                    {
                        return false;
                    }
                }
                return true;
            } //  if (config.ExcludePropNamesInList)
            else
            {
                foreach (string entry in (config.PropertyNameList))
                {
                    if (IsPropertyMatchingFilter(pname, entry))
                    {
                        return true;
                    }
                }
                return false;
            }
        } // IsPropertyValidForCurrentConfig


        private String GetNextCharFromFile()
        {
            if (Cancelled)
            {
                // On cancellation both streams are closed and the partial intermediate file is
                // deleted before the end marker is returned.
                inputStream.Close();
                outputStream.Close();
                if (FileSystem.File.Exists(segmentedFilePath))
                    FileSystem.File.Delete(segmentedFilePath);
                return "\uE033\0";
            }

            try
            {
                String space = "\uE021";
                char ch = '\n';
                while (inputStream.Peek() >= 0)
                {
                    // read the next line
                    var result = LineEndingPreservingStreamReader.ReadLine(inputStream);
                    string line = result.Line;
                    this.currentLineEndOfLineEndingChars = result.LineEnding;
                    
                    this.ProgressN += line.Length;

                    // After this loop ch is the first non-whitespace character and propNameLength
                    // the index just past it, unless the line holds only whitespace.
                    int propNameLength = 0;
                    do
                    {
                        if (propNameLength == line.Length)
                            break;
                        ch = line[propNameLength++];
                    } while (Char.IsWhiteSpace(ch));

                    // Blank and whitespace-only lines are copied with their ending and end any
                    // continuation.
                    if (propNameLength == line.Length && (line.Length == 0 || Char.IsWhiteSpace(ch)))
                    {
                        WriteLineToStream(line, true);
                        ContinuationLine = false;
                        continue;
                    }

                    // Lines whose first non-blank character is '!' or '#' are comments and are
                    // copied unchanged.
                    if ((ch == '!') || (ch == '#'))
                    {
                        WriteLineToStream(line, true);
                        ContinuationLine = false;
                        continue;
                    }
                    bool splitLine = false;
                    bool pairedSlashes;
                    do
                    {
                        pairedSlashes = false;
                        int numAdjSlashes = line.Length;
                        while (numAdjSlashes > 0 && line[--numAdjSlashes] == '\\')
                            pairedSlashes = !pairedSlashes;

                        if (pairedSlashes)
                        {
                            line = line.Substring(0, line.Length - 1) + space; ;
                            if (config.SegmentBreakAtLineBreaks)
                            {
                                splitLine = true;
                                pairedSlashes = false;
                            }
                            else
                            {
                                // The joined line takes the ending of the last physical line read.
                                result = LineEndingPreservingStreamReader.ReadLine(inputStream);
                                line = line + result.Line;
                                this.currentLineEndOfLineEndingChars = result.LineEnding;
                            }
                        }

                    } while (pairedSlashes);

                    // For a continuation line the value starts at its first non-whitespace
                    // character; for a new property GetPropertyName overwrites this.
                    int startpos = propNameLength - 1;

                    // Only a line that starts a property sets the name context; split continuation
                    // lines keep the previous one, and names that are empty or rejected by the
                    // filter settings clear it.
                    if (!ContinuationLine)
                    {
                        currentProperyNameContext = GetPropertyName(line, out startpos);
                        if (currentProperyNameContext == null || !IsPropertyValidForCurrentConfig(currentProperyNameContext))
                        {
                            currentProperyNameContext = null;
                        }
                    }

                    // Any line over 32000 characters, joined ones included, stops the import with
                    // an exception.
                    if (line.Length > 32000)
                    {
                        throw new Exception("Java properties file contains an extremely long line. The filter cannot continue.");
                    }

                    // Recorded for the next call so that it treats its line as part of this
                    // property.
                    ContinuationLine = splitLine;

                    // Unsegmented lines are written back as read, each continuation marker turning
                    // into a backslash followed by CRLF; a line ending is added unless the text
                    // already ends in '\n'.
                    if (currentProperyNameContext == null)
                    {
                        line = line.Replace(space, "\\\r\n");
                        WriteLineToStream(line, line[line.Length - 1] != '\n');
                        continue;
                    }

                    // For segmented lines each marker and the whitespace after it are removed, so
                    // the joined example above becomes "a=Hello world".
                    StringBuilder cleaned = new StringBuilder();
                    bool skip = false;
                    foreach (char ch2 in line)
                    {
                        if (skip)
                        {
                            if (char.IsWhiteSpace(ch2))
                                continue;
                            skip = false;
                        }
                        if (ch2 == '\uE021')
                        {
                            skip = true;
                            continue;
                        }
                        cleaned.Append(ch2);
                    }
                    line = cleaned.ToString();
                    // startpos may point past the line once markers were removed.
                    if (startpos > line.Length)
                        startpos = line.Length;

                    // The key and separator go to the intermediate file unchanged and without a
                    // line ending; the line ending is written later with the value's last segment
                    // part.
                    WriteLineToStream(line.Substring(0, startpos));

                    // An empty value produces no text; when splitLine is set the line is closed
                    // with the platform's directory separator character as its continuation mark.
                    if (startpos == line.Length)
                    {
                        String endLine;
                        if (splitLine)
                            endLine = "" + Path.DirectorySeparatorChar;
                        else
                            endLine = "";
                        WriteLineToStream(endLine, true);
                        return "";
                    }
                    String returnString = ProcessString(line.Substring(startpos));
                    return returnString;

                } // reading the inputstream
                // End of input.
                return "\uE033\0";
            }
            catch (Exception)
            {
                // On any read or parse error both streams are closed and the exception is
                // rethrown.
                inputStream.Close();
                outputStream.Close();
                throw;
            }
        }

        private StringBuilder ProcessBasicString(String s)
        {
            StringBuilder returnStr = new StringBuilder();

            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                switch (ch)
                {
                    case '\\':
                        i++;
                        if ((s[i] == '\\'))
                        {
                            textBuffer.Append('\\');
                            returnStr.Append('\\');
                            break;
                        }
                        else if (s[i] == 'u')
                        {
                            i++;
                            String HexValue = "";
                            for (int hexCN = 0; i < s.Length &&
                                Uri.IsHexDigit(s[i]) && hexCN < 4; hexCN++, i++)
                                HexValue += "" + s[i];
                            // Steps back over the last hex digit because the for loop advances i
                            // again.
                            i--;

                            UInt32 dec = Convert.ToUInt32(HexValue, 16);
                            textBuffer.Append((char)dec);
                            returnStr.Append((char)dec);
                            break;
                        }
                         else 
                        {
                            AddInlineTag(ITagType.character, s.Substring(i - 1, 2));
                            returnStr.Append('\uE033');
                            returnStr.Append('\uE012');
                        }
                        break;
                    case '\t':
                        // A tab is kept as a character tag, not as text.
                        AddInlineTag(ITagType.character, "\t");
                        returnStr.Append('\uE033');
                        returnStr.Append('\uE012');
                        break;
                    case '{':
                        // A '{' not followed by a digit is literal text; otherwise everything up
                        // to the matching '}' becomes one placeholder.
                        i++;
                        String placeholder = "";
                        if (i == s.Length || !Char.IsDigit(s[i]))
                        {
                            textBuffer.Append('{');
                            returnStr.Append('{');
                            i--;
                            break;
                        }
                        for (; i < s.Length && Char.IsDigit(s[i]); i++)
                            placeholder += s[i];

                        if (placeholder == "")
                        {
                            textBuffer.Append('{');
                            returnStr.Append('{');
                            textBuffer.Append(s[i]);
                            returnStr.Append(s[i]);
                            break;
                        }
                         

                        // The brace count keeps nested braces inside the placeholder. At the
                        // matching '}' the loop ends without advancing i, so the outer for loop
                        // steps past it. Example "{0,number}" gives the placeholder "0,number";
                        // with no closing brace the rest of the string is taken.
                        Stack stack = new Stack();
                        stack.Push('{');
                        while ((i < s.Length) && (stack.Count > 0))
                        {
                            if (s[i] == '{') stack.Push('{');
                            if (s[i] == '}')
                            {
                                stack.Pop();
                                if (stack.Count == 0)
                                    continue;
                            }
                            placeholder += s[i];
                            i++;
                        }
                        AddInlineTag(ITagType.placeholder, placeholder);
                        returnStr.Append('\uE033');
                        returnStr.Append('\uE012');
                        break;

                    default:
                        textBuffer.Append(s[i]);
                        returnStr.Append(s[i]);
                        break;
                }
            }
            return returnStr;
        }

        /// <summary>
        /// Marks a tag in textBuffer and queues its value for FillTag.
        /// </summary>
        private void AddInlineTag(ITagType type, string value)
        {
            textBuffer.Append('\uE012');
            ITagValueBuffer.Add(new ITagEntry(type , value));
        }
        private String ProcessString(String s)
        {
            if(config.DropInvalidBackslashes)
            {
                StringBuilder cleaned = new StringBuilder();

                // A backslash is kept only before a character in validEscChars, so "a\qb" becomes
                // "aqb"; a "\\\\" pair is copied whole so its second backslash does not start an
                // escape, and a final backslash is always kept.
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] != '\\' || i == s.Length - 1)
                    {
                        cleaned.Append(s[i]);
                        continue;
                    }
                    for (int j = 0; j < validEscChars.Length; j++)
                    {
                        if (s[i + 1] == validEscChars[j])
                        {
                            cleaned.Append(s[i]);
                            if (s[i + 1] == '\\')
                            {
                                i++;
                                cleaned.Append(s[i]);
                            }
                            break;
                        }
                        //other jump drip away the slash
                    }
                }
                s = cleaned.ToString();
            }
            StringBuilder returnStr = new StringBuilder();

            if (!config.RecognizeHTMLTags)
            {
                returnStr = ProcessBasicString(s);
            }
            else
            {
                // The value is round-tripped as UTF-16 through a memory stream so RentaZoXmlReader
                // can read it; the StreamReader finds the encoding from the byte order mark the
                // writer emits.
                MemoryStream memoryStream = new MemoryStream(1024);
                StreamWriter sw = new StreamWriter(memoryStream, System.Text.Encoding.Unicode);
                sw.Write(s);
                sw.Flush();
                memoryStream.Position = 0;
                StreamReader sew = new StreamReader(memoryStream);
                RentaZoXmlReader xmlreader = new RentaZoXmlReader(sew, null, false);
                // Consecutive plain-text tokens are collected and passed through
                // ProcessBasicString together whenever a non-text token arrives and once more at
                // the end.
                String plainTextBuffer = "";
                do
                {
                    xmlreader.Read();
                    if (xmlreader.State != RentaZoXmlReaderStates.sbase && plainTextBuffer != "")
                    {
                        returnStr.Append(ProcessBasicString(plainTextBuffer));
                        plainTextBuffer = "";
                    }
                    switch (xmlreader.State)
                    {
                        case RentaZoXmlReaderStates.stag:
                            RentaZoXmlITag inlinetag = xmlreader.Tag;
                            ITagValueBuffer.Add(new ITagEntry(ITagType.htmltag, xmlreader.FullValue));
                            returnStr.Append('\uE033');
                            if (inlinetag.Name.ToLower(CultureInfo.InvariantCulture) == "br" || 
                                inlinetag.Name.ToLower(CultureInfo.InvariantCulture) == "img")
                                inlinetag.Type = RentaZoXmlITagType.Standalone;
                            if (inlinetag.Type == RentaZoXmlITagType.Open)
                            {
                                textBuffer.Append('\uE010');
                                returnStr.Append('\uE010');
                            }
                            if (inlinetag.Type == RentaZoXmlITagType.Close)
                            {
                                textBuffer.Append('\uE011');
                                returnStr.Append('\uE011');
                            }
                            if (inlinetag.Type == RentaZoXmlITagType.Standalone)
                            {
                                textBuffer.Append('\uE012');
                                returnStr.Append('\uE012');
                            }

                            break;
                        case RentaZoXmlReaderStates.sentity:
                            // Entities become single-character tags holding the whole entity text.
                            ITagValueBuffer.Add(new ITagEntry(ITagType.entity, xmlreader.FullValue));

                            textBuffer.Append('\uE012');


                            returnStr.Append('\uE033');
                            returnStr.Append('\uE012');
                            break;
                        case RentaZoXmlReaderStates.sbase:
                            plainTextBuffer += xmlreader.FullValue;
                            break;
                        default:
                            // Any other reader state is treated as plain value text.
                            returnStr.Append(ProcessBasicString(xmlreader.FullValue));
                            break;

                    }
                } while (!xmlreader.EOF);

                if (plainTextBuffer != "")
                {
                    returnStr.Append(ProcessBasicString(plainTextBuffer));
                    plainTextBuffer = "";
                }

                sw.Close();
                sew.Close();
            }
            // End-of-value marker, which ReplaceCurrentSegmentPartWithID looks for to decide
            // whether a part ends the line.
            textBuffer.Append('\uE021');
            returnStr.Append('\uE033');
            returnStr.Append('\uE021');
            return returnStr.ToString();
        }

        /// <summary>
        /// Fills the next tag from the front of ITagValueBuffer and removes that entry, so calls
        /// must follow the order the markers were produced in.
        /// </summary>
        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            ITagType type = ITagValueBuffer[0].type;
            switch (type)
            {
                // Character tags carry the raw text twice, "val" unfiltered and "orig" filtered;
                // export writes "orig" back.
                case ITagType.character:
                    tagToBeFilled.Name = "mq:ch";
                    tagToBeFilled.Attributes = new ExAttr[2];
                    ExAttr valueAttr = new ExAttr();
                    valueAttr.Name = "val";
                    valueAttr.Value = ITagValueBuffer[0].value;
                    valueAttr.TextHolderSegment = -1;
                    valueAttr.Filtered = false;
                    tagToBeFilled.Attributes[0] = valueAttr;
                    valueAttr = new ExAttr();
                    valueAttr.Name = "orig";
                    valueAttr.Value = ITagValueBuffer[0].value;
                    valueAttr.TextHolderSegment = -1;
                    valueAttr.Filtered = true;
                    tagToBeFilled.Attributes[1] = valueAttr;
                    break;
                
                case ITagType.entity:
                    string entityCode = ITagValueBuffer[0].value;
                    tagToBeFilled.Name = "mq:ch";
                    tagToBeFilled.Attributes = new ExAttr[2];
                    valueAttr = new ExAttr();
                    valueAttr.Name = "val";
                    valueAttr.TextHolderSegment = -1;
                    valueAttr.Filtered = false;
                    // The first and last characters are stripped, so "&amp;" is looked up as "amp"
                    // in the special, symbol and Latin-1 groups in turn; a known entity gives its
                    // character as "val", an unknown one its raw text, and "orig" always keeps the
                    // raw text.
                    string searchedEntity = entityCode.Substring(1, entityCode.Length - 2);
                    int tempEntity = EntityGroups.HTMLSpecial.getEntity(searchedEntity);
                    if (tempEntity == -1)
                        tempEntity = EntityGroups.HTMLSymbol.getEntity(searchedEntity);
                    if (tempEntity == -1)
                        tempEntity = EntityGroups.HTMLLatin1.getEntity(searchedEntity);
                    if (tempEntity == -1)
                    {
                        valueAttr.Value = entityCode;
                    }
                    else
                    {
                        valueAttr.Value = "" + (char)tempEntity;
                    }
                    tagToBeFilled.Attributes[0] = valueAttr;
                    valueAttr = new ExAttr();
                    valueAttr.Name = "orig";
                    valueAttr.Value = entityCode;
                    valueAttr.TextHolderSegment = -1;
                    valueAttr.Filtered = true;
                    tagToBeFilled.Attributes[1] = valueAttr;
                    break;

                case ITagType.placeholder:
                    // Determining the length of the placeholder number:
                    int maxphl = 0;
                    String plhstring = ITagValueBuffer[0].value;
                    for (int i = 0; i < plhstring.Length; i++)
                    {
                        char c = plhstring[i];
                        if (Char.IsDigit(c))
                            maxphl++;
                        else break;
                    }
                    // The leading digits name the tag, so "0,number" becomes "ph0" with "val-str"
                    // ",number"; the number is also registered with the configuration, and without
                    // further text no attribute is added.
                    String placeholderNum = ITagValueBuffer[0].value.Substring(0, maxphl);
                    tagToBeFilled.Name = "ph" + placeholderNum;
                    this.config.DinamicAddPlaceHolder(placeholderNum);
                    String val = ITagValueBuffer[0].value.Substring(maxphl);

                    if (val != "")
                         createAttr(tagToBeFilled , "val-str" , val);

                    tagToBeFilled.PlaceHolder = true;
                    break;
                case ITagType.htmltag:
                    // HTML tags keep their full markup in "val-xml".
                    tagToBeFilled.Name = "mq:it";
                    createAttr(tagToBeFilled, "val-xml" , ITagValueBuffer[0].value);
                    break;
            }
            this.ITagValueBuffer.RemoveAt(0);
            return tagToBeFilled;
        }

        /// <summary>
        /// Replaces the tag's attributes with a single filtered attribute.
        /// </summary>
        private void createAttr(ExITag tagToBeFilled, String attrName, String attrValue)
        {
            ExAttr val = new ExAttr();
            val.Name = attrName;
            val.Value = attrValue;
            val.TextHolderSegment = -1;
            val.Filtered = true;
            tagToBeFilled.Attributes = new ExAttr[1];
            tagToBeFilled.Attributes[0] = val;
        }

        /// <summary>
        /// Writes the segment part ending offset characters before the end of textBuffer into the
        /// intermediate file and removes everything up to it from textBuffer. Returns null once the
        /// intermediate file is gone, as after a cancelled import.
        /// </summary>
        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            if (!FileSystem.File.Exists(segmentedFilePath))
                return null;
            try
            {
                bool lastlinecharIsEOlIndicator = false;
                int pos = textBuffer.Length - offset - length;

                // A part ending in the end-of-value marker closes the property's line, so the
                // marker is dropped and a line ending is written after the part.
                if (textBuffer[pos + length - 1] == '\uE021')
                {
                    lastlinecharIsEOlIndicator = true;
                    textBuffer.Remove(pos + length - 1, 1); //getting rid of the end-of-line marker at the end of the line.
                    pos--;
                }
                String outputstr;
                // Part "L0" is written as its literal text; any other ID is written as a reference
                // that export replaces, and a reference that ends a split line also gets a
                // trailing backslash as its continuation mark.
                if (segmentPartStringID == "L0")
                {
                    outputstr = textBuffer.ToString().Substring(pos, length);
                }
                else
                {
                    // A backslash (as export looks for it), not the platform's directory separator, which is '/' off Windows.
                    outputstr = "\\" + segmentPartStringID;
                    if (ContinuationLine && lastlinecharIsEOlIndicator)
                        outputstr = outputstr + "\\";
                }
                WriteLineToStream(outputstr, lastlinecharIsEOlIndicator);
                int totaldeletedlength = pos + length;
                textBuffer.Remove(0, totaldeletedlength); //Drop the segment part just processed
            }
            catch
            {
                // Any failure here closes the intermediate stream and is swallowed, and the part
                // info is still returned.
                outputStream.Close();
            }
            SegmentPartInfo returnStr = new SegmentPartInfo();
            // The current property name always becomes the structural context, and also the
            // comment and context when the configuration asks for them.
            if (Config.PropNameAsComment)
                returnStr.comment = currentProperyNameContext;
            if (Config.PropNameAsContext)
                returnStr.context = currentProperyNameContext;
            returnStr.structuralcontext = currentProperyNameContext;
            return returnStr;
        }

        public override void ImportFinished()
        {
            // Closes the input and intermediate streams at the end of import.
            this.inputStream.Close();
            this.outputStream.Close();
        }

        /// <summary>
        /// Rebuilds the target file line by line from the intermediate file, keeping each line's
        /// original ending.
        /// </summary>
        public override void ExportDocument(ExSegmentCollection segmentedText , ExTranslationStatusCollection status , string targetPath , DocumentExportInfo documentExportInfo , List<TranslationRowImpl> rows = null )
        {
            this.segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";
            IFileInfo fileInfo = FileSystem.FileInfo.New(this.segmentedFilePath);
            this.MaxProgress = (int)fileInfo.Length;
            this.ProgressN = 0;

            CodePageDetector encodingDetector = CodePageDetector.GetDetector(this.Config.OutputEncoding.CodePage);

            using (FileSystemStream outputfile = FileSystem.File.Create(targetPath))
            {
                using (StreamWriter finalexport = new StreamWriter(outputfile, this.Config.OutputEncoding))
                {
                    using (FileSystemStream inputStreamFile = FileSystem.File.OpenRead(this.segmentedFilePath))
                    {
                        using (StreamReader intermediateRead = new StreamReader(inputStreamFile, System.Text.Encoding.UTF8, false))
                        {
                            while (intermediateRead.Peek() > -1)
                            {
                                var result = LineEndingPreservingStreamReader.ReadLine(intermediateRead);
                                String incLine = result.Line;
                                int lastseg = 0;
                                // lastseg is 0 for each line, so the segment search in
                                // GetExportSegment starts from the first segment every time.
                                String line = GetExportSegment(segmentedText, ref lastseg, incLine);

                                StringBuilder converted = new StringBuilder();
                                foreach (int dec in line)
                                {
                                    if (encodingDetector.isThisCharPartOfTheEncoding(dec))
                                        converted.Append((char)dec);
                                    else
                                        converted.Append("\\u" + dec.ToString("x").PadLeft(4, '0'));
                                }

                                WriteLineToGivenStream(finalexport, converted.ToString(), result.LineEnding);
                                if (this.Cancelled)
                                    break;
                                // Progress is estimated from characters plus two per line and
                                // stops growing once it reaches the intermediate file's byte
                                // length.
                                if (this.ProgressN < this.MaxProgress)
                                    this.ProgressN = this.ProgressN + incLine.Length + 2;
                            }
                        }
                    }
                }
                // A cancelled export deletes the partly written target.
                if (this.Cancelled && FileSystem.File.Exists(targetPath))
                    FileSystem.File.Delete(targetPath);
            }
        }

        //Export rebuilds the property string from the translated segments
        private String GetExportSegment(ExSegmentCollection segmentedText, ref int lastseg, String currentline)
        {
            StringBuilder strbuilder = new StringBuilder();

            int l = 0;

            while (true)
            {
                int k = currentline.IndexOf("\\L", l);
                // A "\L" preceded by an odd number of backslashes is an escaped backslash followed
                // by 'L', not a reference, so the search moves to the next occurrence.
                if (k > l)
                {
                    int x = k;
                    while (currentline[x - 1] == '\\')
                    {
                        x--;
                    }
                    if ((k - x) % 2 == 1)
                    {
                        k = currentline.IndexOf("\\L", k + 1);
                        if (k == -1)
                        {
                            break;
                        }
                    }
                }

                if (k == -1)
                {
                    strbuilder.Append(currentline.Substring(l));
                    break;
                }
               
                strbuilder.Append(currentline.Substring(l, k - l));

                // The digits after "\L" form the segment part ID; a reference at the end of the
                // line stops there.
                l = k + 2;
                int spos = l;
                while (Char.IsDigit(currentline[spos]))
                {
                    spos++;
                    if (spos == currentline.Length)
                        break;
                }

                int segID = Convert.ToInt32(currentline.Substring(l, spos - l));
                l = spos;

                // Segments are scanned in order, and the search stops at the first segment whose
                // first part already has a larger ID than the one sought.
                for (int i = lastseg; i < segmentedText.Count; i++)
                {
                    ExSegment ctseg = segmentedText[i];
                    if (ctseg.SegmentParts[0].GetNumLabelIndex() > segID)
                        break;

                    int segtextpos = 0;
                    foreach (ExSegmentPart segm in ctseg.SegmentParts)
                    {
                        // The part's text runs from the previous part's position to this part's;
                        // the inline tags inside it are the unbroken run of ExITag entries just
                        // before this part's own tag in Tags.
                        if (segm.GetNumLabelIndex() == segID)
                        {
                            string partofsegmenttext = ctseg.Text.Substring(segtextpos, segm.pos - segtextpos);
                            int segintag;
                            for (segintag = ctseg.Tags.Count - 1; segintag >= 0; segintag--)
                            {
                                if (ctseg.Tags[segintag] == (ExTag)segm)
                                    break;
                            }

                            int previoustag;
                            for (previoustag = segintag - 1; previoustag >= 0; previoustag--)
                            {
                                if (!(ctseg.Tags[previoustag] is ExITag))
                                    break;
                            }

                            int segtextposfortags = 0;
                            // Text between tags is escaped and copied, and each tag becomes its
                            // original form: "{" + number + "val-str" + "}" for placeholders,
                            // "val-xml" for HTML tags and "orig" for character tags. Tag positions
                            // are made relative to the part's text by subtracting segtextpos.
                            for (int tnum = previoustag + 1; tnum < segintag; tnum++)
                            {
                                ExITag cextag = ctseg.Tags[tnum] as ExITag;
                                String taginsert = null;
                                if (cextag.Name.Substring(0, 2) == "ph")
                                {
                                    String placeholvalue = "";
                                    if (cextag.Attributes.Length > 0)
                                        placeholvalue = cextag.Attributes[0].Value;
                                    taginsert = "{" + cextag.Name.Substring(2) + placeholvalue + "}";
                                }
                                if (cextag.Name == "mq:it")
                                    taginsert = cextag.Attributes[0].Value;
                                if (cextag.Name == "mq:ch")
                                    taginsert = cextag.Attributes[1].Value;
                                AppendEscaped(strbuilder, partofsegmenttext, segtextposfortags, cextag.pos - segtextpos);
                                segtextposfortags = cextag.pos - segtextpos;
                                strbuilder.Append(taginsert);
                            }

                            AppendEscaped(strbuilder, partofsegmenttext, segtextposfortags, partofsegmenttext.Length);
                        }
                        segtextpos = segm.pos;
                    }
                }
            }
            return strbuilder.ToString();
        }

        /// <summary>
        /// Copies text from start up to end and doubles every backslash so it stays literal in the
        /// properties syntax, so "C:\dir" becomes "C:\\dir".
        /// </summary>
        private static void AppendEscaped(StringBuilder sb, String text, int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                char ch = text[i];
                sb.Append(ch);
                if (ch == '\\')
                    sb.Append(ch);
            }
        }

        /// <summary>
        /// Closes both streams, ignoring any exception, including the one raised by a stream that
        /// was never opened.
        /// </summary>
        public override void CleanupAfterException()
        {
            try
            {
                this.inputStream.Close();
            }
            catch
            { }
            try
            {
                this.outputStream.Close();
            }
            catch
            { }
        }
        /// <summary>
        /// Writes text to the intermediate file; with writeLineEnding it appends the pending line
        /// ending, or Environment.NewLine if none is pending, and clears it so each ending is
        /// written once.
        /// </summary>
        private void WriteLineToStream(String line, Boolean writeLineEnding = false)
        {
            this.outputStream.Write(line);
            if (writeLineEnding)
            {
                this.outputStream.Write(this.currentLineEndOfLineEndingChars  ?? Environment.NewLine);
                this.currentLineEndOfLineEndingChars = null;
            }
        }
        private void WriteLineToGivenStream(StreamWriter outStream, String line, String lineEnding)
        {
            outStream.Write(line);
            outStream.Write(lineEnding);
        }

        /// <summary>
        /// Kinds of inline tag queued during import, which decide how FillTag builds each tag.
        /// </summary>
        private enum ITagType
        {
            character,
            placeholder,
            entity,
            htmltag
        }
        /// <summary>
        /// A queued inline tag: its kind and the raw text it stands for.
        /// </summary>
        private class ITagEntry
        {
            public ITagType type;
            public string value;
            public ExITag tag;

            public ITagEntry(ITagType t, string v)
            {
                this.type = t;
                this.value = v;
            }
            public ITagEntry(ExITag t)
            {
                type = ITagType.htmltag;
                tag = t;
            }
        }
    }
}
