/*
 * Converts HTML documents to a segmented form and back, taking one of two paths depending on
 * config.ImportType. The legacy path works character by character: OpenDocument detects the
 * encoding and opens the source plus a ".mrd" output file. GetNextChar then returns text
 * characters and escaped control markers while queuing tag text in tagBuffer, with absolute
 * positions in tagPositionBuffer. ReplaceCurrentSegmentPartWithID flushes those tags and writes
 * either text or "#id#" placeholders, and legacyExport later replaces the placeholders with
 * translations. The other path preprocesses the HTML into an intermediate ".xml" file and hands
 * all reading and writing to an XMLConverter. Both paths keep their state in shared fields, so
 * OpenDocument must run before reading, and ImportFinished or CleanupAfterException ends the run
 * through ResetFilter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.IO.Abstractions;
using System.Globalization;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.HTML
{
    public class HTMLConverter : CharacterBasedConverterBase
    {
        #region Converter overrides
        // Do not change this constant
        public const string ExtensionDescriptionConst = "HTML Files (*.html, *.htm, *.shtml, *.aspx, *.jsp, *.php, *.inc)"; 
        #region ExtensionDescriptions
        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        public override string ToString()
        {
            return "HTML Filter";
        }
        #endregion
        #region Configuration overrides
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return config;
            }
            set
            {
                // A configuration of any other type leaves config null; ExportDocument copes with
                // that by creating a legacy default, but the import methods read config without a
                // check.
                config = value as HTMLFilterConfiguration;
            }
        }

        /// <summary>
        /// Both file-name parameters are ignored, so every call returns a fresh default
        /// configuration whatever document is involved.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new HTMLFilterConfiguration();
        }
        #endregion
        #region ClientCall overrides

        #region Import overrides
        #region OpenDocument
        /// <summary>
        /// Segmenting and filtering are done here. Encoding detection except for xml runs here too.
        /// </summary>
        /// <param name="filePath"></param>
        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            // Preset XML settings are filled before either branch reads config, and the RoboHelp
            // catalog from an earlier document is dropped so ImportFinished cannot append a stale
            // one.
            config.AssurePresetXmlSettingsFilled();
            resetFieldValues();

            if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter)
            {
                //no progress bar for the old import
                Progress = 0;
                // MaxProgress is raised to the source length a few lines below; it is zeroed first
                // so an exception before that point leaves no bogus range behind.
                MaxProgress = 0;

                origFilePath = filePath;
                // ReplaceCurrentSegmentPartWithID writes only while this file exists, and
                // legacyExport later rebuilds the same path to read the segmented content back.
                segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";
                IDirectoryInfo info = FileSystem.DirectoryInfo.New(workingDirectory);
                if (!info.Exists)
                {
                    info.Create();
                }
                try
                {
                    // The current filter won't extract the diacritic.
                    // Therefore, the programmer needs a feature to open a document to determine its encoding, 
                    // read its header for a detection of its encoding, and then do a "real" opening with the proper encoding info
                    string tmp = "";
                    // Besides returning the encoding, detectEncoding sets foundHeader,
                    // foundEncoding and the old/new meta tag strings that readTag uses later to
                    // rewrite or insert the charset declaration; tmp receives the raw charset
                    // value.
                    Encoding enc = detectEncoding(origFilePath, ref tmp);
                    this.previewResources.Encoding = enc;
                    // A literal "%s" charset value turns off meta insertion and rewriting. An
                    // empty tmp (no charset found) keeps it on, so readTag adds a utf-8 meta
                    // inside head or right after the html tag.
                    insertEncodingTag = (tmp != "%s");
                    // The reader is reopened with the detected encoding because detectEncoding
                    // disposed the reader it used for scanning, even though both are stored in the
                    // same inputStream field.
                    inputStream = new StreamReader((Stream)FileSystem.File.OpenRead(origFilePath), enc);
                    outputStream = FileSystem.FileStream.New(segmentedFilePath, FileMode.Create, FileAccess.Write);
                    // Progress is counted in bytes of the underlying stream. getNextChar reports
                    // BaseStream.Position, which moves ahead in blocks because StreamReader
                    // buffers its reads.
                    MaxProgress = (int)inputStream.BaseStream.Length;
                }
                catch (Exception e)
                {
                    // Either stream may still be null depending on where the failure happened;
                    // whichever was opened is closed before the exception is passed on to the
                    // caller.
                    if (inputStream != null)
                    {
                        inputStream.Close();
                    }
                    if (outputStream != null)
                    {
                        outputStream.Close();
                    }
                    throw e;
                }
                // Called only on the legacy path, after the streams are open and before
                // GetNextChar reads Constants' tag lists.
                Constants.Init();
            }
            else
            {
                origFilePath = filePath;
                // The XMLConverter is created and the source encoding is written into
                // config.InputEncodingKey here, before the preprocessor reads the file with that
                // config.
                ConfigureXmlConverter(true, null);
                string xmlPath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".xml";

                //Preprocessing the files
                string phpfree;
                HTMLPreprocessor tmpPreprocessor;
                // The scope owns the PHP-free temporary copy and removes it once the block ends;
                // by then ProcessFile has already written xmlPath, so the copy is no longer
                // needed.
                using (TempPathHelper.GetTempFileForScope(out phpfree, null, null)) //phphiddenfile is the emptyfile
                {
                    bool phpFound = false;
                    if (config.ImportPhp)
                    {
                        // The return value tells whether any PHP was replaced; the preprocessor
                        // reads the rewritten copy only in that case, and otherwise reads the
                        // original file.
                        phpFound = PHPConverter.ReplacePhpTags(filePath, phpfree, config.InputEncodingKey);
                    }

                    if (phpFound)
                    {
                        tmpPreprocessor = new HTMLPreprocessor(phpfree, xmlPath, config);
                    }
                    else
                    {
                        tmpPreprocessor = new HTMLPreprocessor(filePath, xmlPath, config);
                    }
                    tmpPreprocessor.ProcessFile();
                }

                // In phase "translation" devs need this document structure since this
                // is the only way to know, how many segment translatation are in result.
                if (tmpPreprocessor.RoboHelpContentCatalog.Count > 0)
                {
                    // Kept only when it has entries; ImportFinished appends the catalog to the
                    // .mrd only when rhcc is non-null.
                    rhcc = tmpPreprocessor.RoboHelpContentCatalog;
                }

                if (tmpPreprocessor.FileGeneratedByRobohelp)
                {
                    xmlConverter.IsRobohelpFor7798SpetialTreatment = true;
                }

                // From here on config describes the intermediate .xml file rather than the source,
                // so the XML converter reads it with the UTF-16 little-endian (Encoding.Unicode)
                // code page instead of the detected source encoding.
                config.InputEncodingKey = Encoding.Unicode.CodePage;
                xmlConverter.Configuration = config;

                // The preview gets an added body tag when the source had none or contained PHP.
                xmlConverter.AddBodyTagToHTMLPreview = (!tmpPreprocessor.BodyTagFound || tmpPreprocessor.PhpFound);
                xmlConverter.OpenDocument(xmlPath, importTask);
                // Progress reporting now follows the XML converter; GetNextChar copies its
                // ProgressN on every call.
                MaxProgress = xmlConverter.MaxProgress;
                ProgressN = 0;
            }
        }

        private void resetFieldValues()
        {
            // Only the catalog is cleared here; the encoding and tag-parsing state is reset by
            // ResetFilter at the end of the previous run.
            rhcc = null;
        }

        /// <summary>
        /// Builds a fresh XMLConverter and tunes the shared config for HTML. isimport selects the
        /// import or export variant of the entity and encoding rules, and mrdPath is the
        /// catalog-processed path passed on export. config is changed in place, so settings made
        /// here, such as removing nbsp, stay in place for later calls on the same object.
        /// </summary>
        private void ConfigureXmlConverter(bool isimport, string mrdPath)
        {
            xmlConverter = new XMLConverter();
            xmlConverter.WorkingDirectory = workingDirectory;
            xmlConverter.WorkingFileName = workingFileName;
            xmlConverter.SetProgressListener(ProgressListener);
            xmlConverter.FileType = XmlType.html;
            xmlConverter.HandleNamesCaseInsensitive = true;
            // Each tag the XML converter reads is forwarded to ProcessTag, so linked preview
            // resources are collected on the XML path just as readTag collects them on the legacy
            // one.
            xmlConverter.TagRead += new XMLConverter.TagReadEventHandler(xmlConverter_TagRead);
            xmlConverter.ScriptMarkerCharacters = HTMLConverter.ScriptMarkerCharacters;
            xmlConverter.CreatePreview = this.createPreview;
            xmlConverter.LanguagePair = languagePair;
            xmlConverter.AlternativeMrdPath = mrdPath;

            //Config xml settings, we use that
            config.AssurePresetXmlSettingsFilled();
            if (isimport)
            {
                string tmp = "";
                // Runs only on import, because origFilePath refers to the source document; on
                // export the stored InputEncodingKey is left as it is.
                Encoding enc = detectEncoding(origFilePath, ref tmp);
                // A detected encoding wins unless the user forces the selected code page; when
                // nothing was detected, or forcing is on, the configured fallback key is used.
                if (foundEncoding && !config.EnforceSelectedImportCodepage)
                {
                    config.InputEncodingKey = enc.CodePage;
                    // Worked case: a meta charset "utf-16" yields Encoding.Unicode (1200,
                    // little-endian). Because the value contains neither "le" nor "unicode", the
                    // key is raised to 1201, big-endian UTF-16. "utf-16le" keeps 1200, and an
                    // empty tmp (BOM-only detection) also keeps it.
                    if (config.InputEncodingKey == Encoding.Unicode.CodePage && !string.IsNullOrEmpty(tmp)
                        && !tmp.ToLowerInvariant().Contains("le") && !tmp.ToLowerInvariant().Contains("unicode"))
                    {
                        ++config.InputEncodingKey;
                    }
                }
                else
                {
                    config.InputEncodingKey = config.ImportCodepageKeyIfNotSpecified;
                }
            }
            // The output key is set on both import and export, so the XML converter writes in the
            // real output encoding either way.
            config.OutputEncodingKey = config.RealOutputEncodingKey;

            //the xml impRT doesnt know about the dialog setting
            if (isimport)
            {
                // The three HTML entity groups are registered exactly when entities count as plain
                // characters: on import when ImportHTMLEntitiesAsCharacters is set, and on export
                // when ExportHTMLEntitiesAsEntities is not set.
                if (config.ImportHTMLEntitiesAsCharacters)
                {
                    config.AddSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
                    config.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
                    config.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
                }
                else
                {
                    config.RemoveSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
                    config.RemoveSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
                    config.RemoveSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
                }
            }
            else
            {
                if (!config.ExportHTMLEntitiesAsEntities)
                {
                    config.AddSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
                    config.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
                    config.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
                }
                else
                {
                    config.RemoveSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
                    config.RemoveSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
                    config.RemoveSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
                }
            }

            // These lookups use the result without a null check, so they rely on
            // AssurePresetXmlSettingsFilled having registered the option and br tags.
            XmlTag_v2 optionTag = config.GetTag("option");
            optionTag.NonTranslated = config.IgnoreDropDownContentXml;

            XmlTag_v2 brTag = config.GetTag("br");
            brTag.Inline = config.TreatBRAsInline;

            // When nbsp should not stay an entity, it is taken out of the entity table. On import
            // it is re-added as a handled entity for character 160, so "&nbsp;" becomes U+00A0
            // text; on export it is not re-added.
            if (!config.ImportNonBreakingSpaceAsEntity)
            {
                config.RemoveEntity("nbsp");
                if (isimport)
                {
                    config.AddHandledEntity("nbsp", EntityRepresentationType.Character, 160);
                }
            }

            // Every known tag that declares an accesskey attribute gets it marked translatable and
            // unfiltered, so shortcut letters reach the translator.
            if (config.ImportAccessKeys)
            {
                List<string> tagNames = config.GetTagNames();
                foreach (string tagName in tagNames)
                {
                    XmlTag_v2 tag = config.GetTag(tagName);
                    XmlAttribute_v2 attrib = tag.GetAttribute("accesskey");
                    if (attrib != null)
                    {
                        attrib.Translatable = AttributeTranslatabilityType.yes;
                        attrib.Filtered = false;
                    }
                }
            }
            // Excluded tags become non-translated. A tag already known is also made block-level;
            // when the lookup returns null, a new non-translated tag is registered instead.
            foreach (string tagName in config.ExcludedTagnames)
            {
                XmlTag_v2 tag = config.GetTag(tagName, true);
                if (tag != null)
                {
                    tag.NonTranslated = true;
                    tag.Inline = false;
                }
                else
                {
                    XmlTag_v2 newTag = new XmlTag_v2(tagName);
                    newTag.NonTranslated = true;
                    config.AddHandledTag(newTag);
                }
            }
            if (!config.TreatPreservedNewLinesAsSegmentBreak)
            {
                config.ClearPreservedNewLineHandlingForAllTags();
            }
            // Assigned last so the converter receives config with all the changes above applied.
            xmlConverter.Configuration = config;
        }

        private void xmlConverter_TagRead()
        {
            ProcessTag(xmlConverter.CurrentTag);
        }

        /// <summary>
        /// If we switch to xml based document importing development we can change the encoding detection easier.
        /// I have left the filterbased detectionlogic.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private Encoding detectEncoding(string filePath, ref string encodingStr)
        {
            // The scan reads through the inputStream field because readText and readTag read from
            // it; the using block disposes this reader, and OpenDocument opens its own afterwards.
            // Byte-order-mark detection is enabled on this reader.
            using (inputStream = new StreamReader((Stream)FileSystem.File.OpenRead(filePath), true))
            {
                // Stays code page 1252 when a charset value cannot be resolved, and in that case
                // foundEncoding is still set below, so an unknown charset name yields 1252.
                Encoding assumedEnc = System.Text.Encoding.GetEncoding(1252);
                oldEncodingDefinitionTag = "";
                // Default replacement declaring utf-8, used as-is when a meta has to be inserted
                // because none declared a charset.
                newEncodingDefinitionTag = "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">";

                // The loop runs only while foundEncoding is false, so it depends on ResetFilter
                // (or the initial field value) having cleared the flag from the previous document.
                while (!foundEncoding)
                {
                    readText();
                    readTag();
                    // readTag may have set up translatable-attribute state; the scan does not
                    // consume it, so it is dropped to keep it from leaking into getNextChar.
                    tagstruct.Valid = false;

                    // Scanning stops at the closing head tag, at any body tag, or at end of input,
                    // so a charset declared later in the body is ignored.
                    if (((curTagName == "head" && curTagIsClosing) ||
                         (curTagName == "body") || (inputStream.Peek() < 0)))
                    {
                        break;
                    }

                    if (curTagName == "head")
                    {
                        // Recorded so readTag later knows whether a missing meta can go inside an
                        // existing head or needs a new head after the html tag.
                        foundHeader = true;
                    }

                    if (curTagName == "meta")
                    {
                        // Case-sensitive search. Example: for content="text/html;
                        // charset=iso-8859-2", the code finds "charset", then "=", skips
                        // whitespace and quotes, and collects characters up to whitespace, a
                        // quote, '/' or '>', giving "iso-8859-2".
                        int charsetStart = curTag.IndexOf("charset");
                        if (charsetStart >= 0)
                        {
                            charsetStart = curTag.IndexOf("=", charsetStart);
                            if (charsetStart >= 0)
                            {
                                charsetStart++;

                                //Reading encoding string and calcluting its start index
                                while ((Char.IsWhiteSpace(curTag[charsetStart])) || (curTag[charsetStart] == '"') || ((curTag[charsetStart] == '\'')))
                                {
                                    charsetStart++;
                                }
                                encodingStr = "";
                                while ((!Char.IsWhiteSpace(curTag[charsetStart])) && (curTag[charsetStart] != '"') &&
                                    (curTag[charsetStart] != '\'') && (curTag[charsetStart] != '/') && (curTag[charsetStart] != '>'))
                                {
                                    encodingStr += (curTag[charsetStart++]).ToString();
                                }

                                // A template placeholder value ends the scan without setting
                                // foundEncoding; OpenDocument then turns off meta insertion
                                // because tmp equals "%s".
                                if (encodingStr == "%s")
                                {
                                    break;
                                }

                                // Moves back to the first character of the value so the
                                // Remove/Insert below replaces exactly it: in the example the meta
                                // becomes the same tag with "utf-8" in place of "iso-8859-2".
                                charsetStart -= encodingStr.Length;
                                try
                                {
                                    // A name the runtime does not know leaves assumedEnc
                                    // unchanged, which on the first match is still code page 1252.
                                    assumedEnc = System.Text.Encoding.GetEncoding(encodingStr);
                                }
                                catch
                                { }

                                // The legacy path writes the segmented file with utf8Encoder, so a
                                // non-UTF-8 declaration is replaced with utf-8 in the rewritten
                                // output to match the new byte content.
                                if (assumedEnc != Encoding.UTF8)
                                {
                                    //It is possible that the body part contains non-ascii characters,
                                    //so we replace the body encoding meta tag with utf-8 one.
                                    oldEncodingDefinitionTag = curTag;
                                    newEncodingDefinitionTag = oldEncodingDefinitionTag.Remove(charsetStart, encodingStr.Length).Insert(charsetStart, "utf-8");
                                }
                                foundEncoding = true;
                            }
                        }
                    }
                }
                // The scan changed the whitespace and comment state kept by readTag and
                // handleComment; it is reset so the real pass starts clean. commentPos 1 with an
                // empty comment is the "no comment pending" state.
                tagClosingWS = "";
                commentPos = 1;
                comment = "";
                inputStream.Close();
                if (foundEncoding)
                {
                    return assumedEnc;
                }

                // No charset meta was found. For the XML import type the file is reopened with
                // byte-order-mark detection; otherwise code page 1252 is returned.
                Encoding utf8Enc = Encoding.GetEncoding(1252);
                if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseXmlFilter)
                {
                    using (inputStream = new StreamReader((Stream)FileSystem.File.OpenRead(filePath), utf8Enc, true))
                    {
                        // StreamReader settles CurrentEncoding only after its first read, so one
                        // line is read before a switch caused by a byte-order mark is checked.
                        inputStream.ReadLine();
                        if (inputStream.CurrentEncoding.CodePage != utf8Enc.CodePage)
                        {
                            this.foundEncoding = true;
                            return inputStream.CurrentEncoding;
                        }
                    }
                }
                return utf8Enc;
            }
        }

        private char startPreformattedText(bool forceNoRead)
        {
            // Inside pre or textarea the whitespace before a tag is replayed one character at a
            // time instead of collapsed. forceNoRead makes the next fresh pass skip readTag, so
            // the tag already read is handled after the whitespace has been returned.
            preformattedWSBuffer = tagLeadingWS;
            preformattedWSPosition = 0;
            tagLeadingWS = "";
            noRead = forceNoRead;
            return getNextChar();
        }

        private void AppendTextCharToGetNextCharBuffer(char c)
        {
            // A text character that equals the escape marker is doubled, so a reader can tell it
            // apart from a marker that introduces a control character; for example a text '\xE033'
            // is emitted as two of them.
            if (c == '\xE033')
            {
                GetNextCharReturnBuffer.Append(c);
            }
            GetNextCharReturnBuffer.Append(c);
        }

        private void AppendControlCharToGetNextCharBuffer(char c)
        {
            // Control characters go out as the escape marker followed by the control code, for
            // example '\xE020' becomes '\xE033' then '\xE020'.
            GetNextCharReturnBuffer.Append('\xE033');
            GetNextCharReturnBuffer.Append(c);
        }

        /// <summary>
        /// Each call returns one character from GetNextCharReturnBuffer. When the buffer is empty,
        /// the next piece of output is chosen in this order: pending preformatted whitespace, the
        /// attribute pieces of a tag with translatable values, a delayed control character,
        /// look-ahead text, replayed comment text, then new input. Tag text never goes out as
        /// characters; it is queued with pushObject and stood for by a control marker.
        /// </summary>
        private char getNextChar()
        {
            /*
             * HTML Import conventions:
               '\xE020' -> control character appends the first element of tagBuffer to the result
               '\xE021' -> control character appends the first element of tagBuffer to the result and waits for more text
             */
            if (GetNextCharReturnBuffer.Length > 0)
            {
                char ret = GetNextCharReturnBuffer[0];
                GetNextCharReturnBuffer.Remove(0, 1);
                return ret;
            }
            // Progress comes from the underlying byte stream, not from characters returned.
            this.ProgressN = (int)inputStream.BaseStream.Position;
            char ch;
            if (preformattedWSBuffer.Length > preformattedWSPosition)
            {
                ch = preformattedWSBuffer[preformattedWSPosition++];
                if (preformattedWSBuffer.Length == preformattedWSPosition)
                {
                    preformattedWSBuffer = "";
                    preformattedWSPosition = 0;
                }
                // Inside preformatted text a space becomes ordinary text, while other whitespace
                // such as newlines or tabs is kept verbatim as an object signalled by '\xE020', so
                // it reaches the .mrd unchanged.
                if (ch != ' ')
                {
                    pushObject(ch.ToString());
                    AppendControlCharToGetNextCharBuffer('\xE020');
                }
                else
                {
                    AppendTextCharToGetNextCharBuffer(pushChar(ch));
                }
            }
            else
            {
                // Example for a tag with translatable attributes: for <img alt="Hi">, BeginPoss
                // holds 10 and EndPoss holds 12. The first call queues <img alt=" as an object
                // with '\xE021'; the next two calls return 'H' and 'i' as text; the last one
                // queues "> and clears Valid.
                if (tagstruct.Valid)
                {
                    if (tagstruct.BeginPoss.Count == 0)
                    {
                        pushObject(tagstruct.FullTag.Substring(tagstruct.CurrentPos, tagstruct.FullTag.Length - tagstruct.CurrentPos));
                        tagstruct.CurrentPos = tagstruct.FullTag.Length;
                        tagstruct.Valid = false;
                        AppendControlCharToGetNextCharBuffer('\xE021');
                    }
                    else if (tagstruct.CurrentPos < (int)tagstruct.BeginPoss[0])
                    {
                        pushObject(tagstruct.FullTag.Substring(tagstruct.CurrentPos, (int)tagstruct.BeginPoss[0] - tagstruct.CurrentPos));
                        tagstruct.CurrentPos = (int)tagstruct.BeginPoss[0];
                        AppendControlCharToGetNextCharBuffer('\xE021');
                    }
                    else
                    {
                        int pos = tagstruct.CurrentPos;
                        bool nbspAsTag = false;
                        ch = tagstruct.FullTag[pos++];
                        if (ch == '&')
                        {
                            // An entity inside an attribute value is looked up only when a ';'
                            // appears within the value range before whitespace or another '&'.
                            // Otherwise '&' is returned as text and parsing resumes just after it.
                            for (; pos < (int)tagstruct.EndPoss[0] && !Char.IsWhiteSpace(ch = tagstruct.FullTag[pos]) && ch != ';' && ch != '&'; pos++) ;
                            if (ch == ';')
                            {
                                object tmp = EntityConverter.Resolve(tagstruct.FullTag.Substring(tagstruct.CurrentPos + 1, pos - tagstruct.CurrentPos - 1));
                                if (tmp != null)
                                {
                                    ch = (char)tmp;
                                    // With ImportNbspAsTag set, a resolved U+00A0 becomes an
                                    // "&nbsp;" object and '\xE020' is returned as an escaped
                                    // control char.
                                    if (ch == 160 && config.ImportNbspAsTag)
                                    {
                                        pushObject("&nbsp;");
                                        ch = '\xE020';
                                        nbspAsTag = true;
                                    }
                                    else
                                    {
                                        pushChar(ch);
                                    }
                                    // Steps past the ';', so the next call starts after the whole
                                    // entity.
                                    pos++;
                                }
                                else
                                {
                                    ch = '&';
                                    pushChar(ch);
                                    // When the entity cannot be resolved, the next call starts
                                    // right after '&', and the name and ';' come out as plain
                                    // characters.
                                    pos = tagstruct.CurrentPos + 1;
                                }
                            }
                            else
                            {
                                ch = '&';
                                pushChar(ch);
                                pos = tagstruct.CurrentPos + 1;
                            }

                        }
                        else
                        {
                            pushChar(ch);
                        }
                        tagstruct.CurrentPos = pos;
                        // Once the current value range is used up, its begin and end entries are
                        // dropped, so the next call either reaches the following value or the
                        // tag's remainder.
                        if (tagstruct.CurrentPos >= (int)tagstruct.EndPoss[0])
                        {
                            tagstruct.BeginPoss.RemoveAt(0);
                            tagstruct.EndPoss.RemoveAt(0);
                        }
                        if (nbspAsTag)
                        {
                            AppendControlCharToGetNextCharBuffer(ch);
                        }
                        else
                        {
                            AppendTextCharToGetNextCharBuffer(ch);
                        }
                    }
                }
                else
                {
                    // delayedChar holds a control character that has to come out one call later,
                    // for example after a space returned first by the whitespace handling below.
                    // Zero means nothing is pending.
                    if (delayedChar != 0)
                    {
                        ch = delayedChar;
                        delayedChar = (char)0;
                        AppendControlCharToGetNextCharBuffer(ch);
                    }
                    else if (peekBuffer.Length > 0)
                    {
                        // Characters read ahead while checking for an entity are handed out one
                        // per call as text. Example: "&foo bar" returns '&', then 'f', 'o', 'o'
                        // from this buffer.
                        ch = peekBuffer[0];
                        peekBuffer = peekBuffer.Remove(0, 1);
                        AppendTextCharToGetNextCharBuffer(pushChar(ch));
                    }
                    else if (commentPos < comment.Length) //comment tag should be written back
                    {
                        AppendTextCharToGetNextCharBuffer(pushChar(comment[commentPos++]));
                    }
                    else
                    {
                        // After the last comment character, the closing "-->" is made the current
                        // tag without reading input; raising commentPos past the length keeps this
                        // from happening twice.
                        if (commentPos == comment.Length)
                        {
                            commentPos++;
                            curTag = "-->";
                            noRead = true;
                        }

                        if (noRead)
                        {
                            noRead = false;
                        }
                        else
                        {
                            readTag();
                        }

                        if (tagstruct.Valid)
                        {
                            // In preformatted mode the tag's leading whitespace is replayed first;
                            // startPreformattedText(false) lets the attribute branch take over on
                            // the following call.
                            if (isPre)
                            {
                                GetNextCharReturnBuffer.Insert(0, startPreformattedText(false));
                            }
                            else
                            {
                                //The fulltag contains multiple translatable attributes so we can't push it
                                pushObject(tagLeadingWS);
                                // The leading whitespace is queued as its own object because the
                                // tag itself is emitted piecewise through tagstruct on the next
                                // calls.
                                AppendControlCharToGetNextCharBuffer('\xE021');
                            }
                        }
                        else
                        {
                            if (isPre && (tagLeadingWS.Length > 0))
                            {
                                GetNextCharReturnBuffer.Insert(0, startPreformattedText(true));
                            }
                            else if (curTag == "")
                            {
                                if (tagLeadingWS.Length > 0)
                                {
                                    // Whitespace is kept verbatim as an object right after a
                                    // segment-breaking tag, or when KeepWhitespaces is on and the
                                    // run is more than one plain space; otherwise any run becomes
                                    // one space of text.
                                    if ((isLastTagSegmentBreaker && afterTag) || (config.KeepWhitespaces && tagLeadingWS != " "))
                                    {
                                        pushObject(tagLeadingWS);
                                        AppendControlCharToGetNextCharBuffer('\xE020');
                                    }
                                    else
                                    {
                                        AppendTextCharToGetNextCharBuffer(pushChar(' '));
                                    }
                                }
                                else
                                {
                                    int c;
                                    if ((c = inputStream.Read()) < 0)
                                    {
                                        // End of input is reported as an escaped '\0' control
                                        // character.
                                        AppendControlCharToGetNextCharBuffer('\0');
                                    }
                                    else
                                    {
                                        afterTag = false;
                                        ch = (char)c;

                                        if (ch == '&')
                                        {
                                            peekBuffer = "";
                                            // Look-ahead for an entity name stops at whitespace,
                                            // ';', '<', '&' or end of input; Peek() > 0 also stops
                                            // at a NUL character.
                                            for (; ((c = inputStream.Peek()) > 0) && !Char.IsWhiteSpace(ch = (char)c) && ch != ';' && ch != '<' && ch != '&'; )
                                                peekBuffer += ((char)inputStream.Read()).ToString();

                                            if (ch == ';')
                                            {
                                                inputStream.Read();
                                                object tmp = EntityConverter.Resolve(peekBuffer);
                                                if (tmp != null)
                                                {
                                                    peekBuffer = "";
                                                    ch = (char)tmp;
                                                    if (ch == 160 && config.ImportNbspAsTag)
                                                    {
                                                        pushObject("&nbsp;");
                                                        AppendControlCharToGetNextCharBuffer('\xE020');
                                                    }
                                                    else
                                                    {
                                                        AppendTextCharToGetNextCharBuffer(pushChar(ch));
                                                    }
                                                }
                                                else
                                                {
                                                    // An unknown name followed by ';' is returned
                                                    // exactly as written: "&zz;" comes out as '&', then
                                                    // 'z', 'z', ';' from peekBuffer.
                                                    peekBuffer += ";";
                                                    AppendTextCharToGetNextCharBuffer(pushChar('&'));
                                                }
                                            }
                                            else
                                            {
                                                AppendTextCharToGetNextCharBuffer(pushChar('&'));
                                            }
                                        }
                                        else
                                        {
                                            AppendTextCharToGetNextCharBuffer(pushChar(ch));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // b, i and u do not become objects. Each becomes a pair of format
                                // markers, one for the opening and one for the closing tag,
                                // handled with the whitespace rules below.
                                if (curTagName == "b")
                                {
                                    delayedChar = curTagIsClosing ? '\xE001' : '\xE000';
                                }
                                if (curTagName == "i")
                                {
                                    delayedChar = curTagIsClosing ? '\xE003' : '\xE002';
                                }
                                if (curTagName == "u")
                                {
                                    delayedChar = curTagIsClosing ? '\xE005' : '\xE004';
                                }
                                if (delayedChar != 0)
                                {
                                    afterTag = false;
                                    ch = delayedChar;
                                    // Whitespace on each side of the tag is graded 0 (none), 1
                                    // (one space) or 2 (anything else). The grades decide whether
                                    // the marker is emitted at once or whether the whitespace is
                                    // moved outside the formatted run.
                                    int leading = (tagLeadingWS.Length == 0 ? 0 : (tagLeadingWS == " " ? 1 : 2));
                                    int closing = (tagClosingWS.Length == 0 ? 0 : (tagClosingWS == " " ? 1 : 2));

                                    if (leading == 0 && closing == 0)
                                    {
                                        delayedChar = '\0';
                                        AppendControlCharToGetNextCharBuffer(ch);
                                    }
                                    else if ((leading <= 1 && closing <= 1) || !config.KeepWhitespaces)
                                    {
                                        // Example: in "bold </b> next" the space is carried
                                        // forward as tagClosingWS, so it comes out after the
                                        // closing marker. In "word <b>bold" a space is returned
                                        // first and the opening marker follows from delayedChar on
                                        // the next call.
                                        if (curTagIsClosing)
                                        {
                                            tagClosingWS = " ";
                                            delayedChar = '\0';
                                            AppendControlCharToGetNextCharBuffer(ch);
                                        }
                                        else
                                        {
                                            tagClosingWS = "";
                                            AppendTextCharToGetNextCharBuffer(pushChar(' '));
                                        }
                                    }
                                    else
                                    {
                                        // With KeepWhitespaces and longer runs, a closing tag
                                        // passes all its whitespace on to the next token, while an
                                        // opening tag queues it as an object before its delayed
                                        // marker.
                                        if (curTagIsClosing)
                                        {
                                            tagClosingWS = tagLeadingWS + tagClosingWS;
                                            delayedChar = '\0';
                                            AppendControlCharToGetNextCharBuffer(ch);
                                        }
                                        else
                                        {
                                            pushObject(tagLeadingWS + tagClosingWS);
                                            tagClosingWS = "";
                                            AppendControlCharToGetNextCharBuffer('\xE020');
                                        }
                                    }
                                }
                                else
                                {
                                    //Check if we are in a segment breaker and leadingWS has been pushed
                                    afterTag = true;
                                    if (isToIgnore(curTagName))
                                    {
                                        ignoreTag(true);
                                    }

                                    // pre and textarea switch preformatted mode on with their
                                    // opening tag and off with their closing tag.
                                    if (curTagName == "pre" || curTagName == "textarea")
                                    {
                                        isPre = !curTagIsClosing;
                                    }

                                    bool found = false;
                                    foreach (string tag in Constants.SegmentBreakerTags)
                                    {
                                        if (tag == curTagName)
                                        {
                                            isLastTagSegmentBreaker = true;
                                            // A segment-breaking tag keeps its leading whitespace
                                            // inside its object and uses '\xE021'.
                                            pushObject(tagLeadingWS + curTag);
                                            AppendControlCharToGetNextCharBuffer('\xE021');
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        isLastTagSegmentBreaker = false;
                                        if (tagLeadingWS.Length == 0)
                                        {
                                            pushObject(curTag);
                                            AppendControlCharToGetNextCharBuffer('\xE020');
                                        }
                                        else
                                        {
                                            // For other tags with leading whitespace, a single
                                            // space is returned as text now, and the tag's
                                            // '\xE020' marker is held in delayedChar for the next
                                            // call.
                                            ch = pushChar(' ');
                                            pushObject(curTag);
                                            delayedChar = '\xE020';
                                            AppendTextCharToGetNextCharBuffer(ch);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (GetNextCharReturnBuffer.Length > 0)
            {
                char ret = GetNextCharReturnBuffer[0];
                GetNextCharReturnBuffer.Remove(0, 1);
                return ret;
            }
            // Reached only if no branch above queued a character.
            throw new Exception("Something is wrong!");
        }

        private bool isToIgnore(string tag)
        {
            foreach (string tmp in Constants.TagsToIgnore)
            {
                if (tmp == tag)
                {
                    return true;
                }
            }

            // A drop-down list tag is ignored as well when the legacy option for that is set.
            if (config.IgnoreDropDownListLegacy && Constants.DropDownList == tag)
            {
                return true;
            }
            return false;
        }

        private char pushChar(char ch)
        {
            // textBuffer holds returned text not yet written out; ReplaceCurrentSegmentPartWithID
            // takes characters from its front by length.
            textBuffer.Append(ch);
            return ch;
        }
        private void pushObject(string tag)
        {
            tagBuffer.Add(tag);
            // The recorded position is an absolute character offset in the text stream. Example:
            // processedChars 10 with "abc" buffered gives 13, and the tag is written once 13
            // characters of text have been processed.
            tagPositionBuffer.Add(processedChars + textBuffer.Length);
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is HTMLFilterConfiguration;
        }

        public override char GetNextChar()
        {
            if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter)
            {
                return getNextChar();
            }
            else
            {
                // Progress is copied before each delegated read, so the framework sees the XML
                // converter's position.
                this.ProgressN = xmlConverter.ProgressN;
                return xmlConverter.GetNextChar();
            }
        }

        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            // Only the XML path builds structured tags; both the legacy path and any other import
            // type throw here.
            if (config.ImportType != HTMLFilterConfiguration.HtmlImportType.UseXmlFilter)
            {
                throw new Exception("Only xml based html-s can fill itags");
            }
            return xmlConverter.FillTag(tagToBeFilled);
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter)
            {
                // The first character of the ID is dropped, so "L0" becomes "0" (plain text) and
                // "L3" becomes "3".
                if (segmentPartStringID.Length > 0)
                {
                    segmentPartStringID = segmentPartStringID.Remove(0, 1);
                }

                // Nothing is written, and processedChars does not advance, when the segmented file
                // is missing.
                if (FileSystem.File.Exists(segmentedFilePath))
                {
                    try
                    {
                        byte[] tagBytes;

                        // pushObject appends in increasing position order, so queued tags at or
                        // before the current text offset are written from the front of the lists
                        // before the text that follows them.
                        while ((tagPositionBuffer.Count > 0) && ((int)tagPositionBuffer[0] <= processedChars))
                        {
                            // A literal '#' is doubled in all written content so legacyExport can
                            // tell it apart from the single-'#' placeholders.
                            tagBytes = utf8Encoder.GetBytes(((string)tagBuffer[0]).Replace("#", "##"));
                            outputStream.Write(tagBytes, 0, tagBytes.Length);
                            tagBuffer.RemoveAt(0);
                            tagPositionBuffer.RemoveAt(0);
                        }

                        if (segmentPartStringID == "0")
                        {
                            // Part "0" is untranslatable text and is written as-is after markup
                            // escaping; any other ID becomes a placeholder such as "#3#", filled
                            // in at export.
                            tagBytes = utf8Encoder.GetBytes(changeToEntity(textBuffer.ToString(0, length)).Replace("#", "##"));
                        }
                        else
                        {
                            tagBytes = utf8Encoder.GetBytes("#" + segmentPartStringID + "#");
                        }

                        // The consumed characters leave textBuffer and are added to
                        // processedChars, keeping tag positions measured against the same absolute
                        // offset.
                        processedChars += length;
                        textBuffer.Remove(0, length);
                        outputStream.Write(tagBytes, 0, tagBytes.Length);
                    }
                    catch
                    {
                        // On a write failure the output stream is closed and the original
                        // exception is passed up unchanged.
                        outputStream.Close();
                        throw;
                    }
                }
                return null;
            }
            else
            {
                return xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
            }
        }

        /// <summary>
        /// Reads up to, but not including, the next '&lt;' or end of input; detectEncoding discards
        /// the result and ignoreTag collects it.
        /// </summary>
        private string readText()
        {
            StringBuilder sb = new StringBuilder();
            int ch;
            while (((ch = inputStream.Peek()) >= 0) && ch != '<')
                sb.Append((char)inputStream.Read());
            return sb.ToString();
        }

        /// <summary>
        /// Sets curTag, curTagName (lowercase) and curTagIsClosing for the next token. Whitespace
        /// before the token comes from the pending tagClosingWS when there is one, otherwise it is
        /// read from input; whitespace after a tag is saved as tagClosingWS for the next call.
        /// </summary>
        private void readTag()
        {
            int ch;
            if (tagClosingWS.Length != 0)
            {
                tagLeadingWS = tagClosingWS;
            }
            else
            {
                while ((ch = inputStream.Peek()) > 0 && Char.IsWhiteSpace((char)ch))
                    ws.Append((char)inputStream.Read());

                tagLeadingWS = ws.ToString();
                ws.Remove(0, ws.Length);
            }

            sb.Remove(0, sb.Length);
            if ((ch = inputStream.Peek()) == '<')
            {
                while (ch != '>')
                {
                    if (((ch = inputStream.Read()) < 0))
                    {
                        break;
                    }

                    // Without KeepWhitespaces, runs of CR, LF and tab inside a tag collapse to one
                    // space: "<a\r\n\thref" becomes "<a href". Ordinary spaces are copied as they
                    // are.
                    if (!config.KeepWhitespaces)
                    {
                        if ((char)ch == '\x0a' || (char)ch == '\x09' || (char)ch == '\x0d')
                        {
                            if (sb.Length > 0 && (Char.IsWhiteSpace(sb[sb.Length - 1])))
                                continue;
                            sb.Append(' ');
                            continue;
                        }
                    }
                    sb.Append((char)ch);
                }
            }
            else
            {
                // With no '<' next, ch is set so tagEnd is not '>', which produces an empty
                // curTag; getNextChar reads that as "text follows".
                ch = '<';
            }
            char tagEnd = (char)ch;
            while ((ch = inputStream.Peek()) > 0 && Char.IsWhiteSpace((char)ch))
                ws.Append((char)inputStream.Read());

            tagClosingWS = ws.ToString();
            ws.Remove(0, ws.Length);

            // Reached for text, and for a tag cut off by end of input; the partial text is then
            // kept as curTag with an empty name.
            if (tagEnd != '>')
            {
                curTag = sb.ToString();
                curTagName = "";
                curTagIsClosing = true;
                return;
            }

            if (handleComment(sb))
                return;

            curTag = sb.ToString();
            curTagIsClosing = (curTag[1] == '/');
            int pos = curTagIsClosing ? 2 : 1;
            curTagName = "";
            // The name runs up to whitespace, '/' or '>', and the loop starts after "</" for
            // closing tags.
            while (!Char.IsWhiteSpace(tagEnd = curTag[pos]) && tagEnd != '/' && tagEnd != '>')
            {
                curTagName += tagEnd.ToString();
                pos++;
            }
            curTagName = curTagName.ToLower(System.Globalization.CultureInfo.InvariantCulture);

            // For tags with translatable attributes, each value of a listed attribute is put in
            // double quotes and its inner range recorded. Example: <img alt=Hi src=x.png> becomes
            // <img alt="Hi" src=x.png> with the range 10 to 12.
            string[] rawAttributesToTranslate = Constants.AttributesToTranslate(curTagName);
            if (rawAttributesToTranslate != null && rawAttributesToTranslate.Length > 0)
            {
                tagstruct.CurrentPos = 0;
                tagstruct.BeginPoss.Clear();
                tagstruct.EndPoss.Clear();
                int beginPossTmp = 0, endPossTmp = -1;

                while (pos < curTag.Length)
                {
                    while (Char.IsWhiteSpace(curTag[pos]))
                        pos++;

                    if (curTag[pos] == '/' || curTag[pos] == '>')
                    {
                        pos = curTag.Length;
                        continue;
                    }

                    string key = "";
                    while (!Char.IsWhiteSpace(curTag[pos]) && curTag[pos] != '/' && curTag[pos] != '>' && curTag[pos] != '=')
                    {
                        key += curTag[pos++].ToString();
                    }
                    key = key.ToLower(System.Globalization.CultureInfo.InvariantCulture);

                    bool ok = false;
                    foreach (string tmp in rawAttributesToTranslate)
                    {
                        if (tmp == key)
                        {
                            ok = true;
                            break;
                        }
                    }

                    while (Char.IsWhiteSpace(curTag[pos])) pos++;
                    if (curTag[pos] == '=')
                    {
                        pos++;
                        while (Char.IsWhiteSpace(curTag[pos])) pos++;
                        if (curTag[pos] == '"' || curTag[pos] == '\'')
                        {
                            char quot = curTag[pos];
                            // A quoted value's range starts after the opening quote. When the
                            // closing quote is missing, the end equals the start, so the value is
                            // not recorded.
                            beginPossTmp = pos = pos + 1;
                            while (pos < curTag.Length && curTag[pos] != quot)
                                pos++;
                            endPossTmp = (pos < curTag.Length ? pos++ : beginPossTmp);
                            if (ok && beginPossTmp < endPossTmp)
                            {
                                if (quot != '"')
                                {
                                    // Single quotes at both ends are swapped for double quotes;
                                    // the length stays the same, so the recorded positions remain
                                    // valid.
                                    curTag = curTag.Remove(endPossTmp, 1).Insert(endPossTmp, "\"");
                                    curTag = curTag.Remove(beginPossTmp - 1, 1).Insert(beginPossTmp - 1, "\"");
                                }
                            }
                        }
                        else
                        {
                            beginPossTmp = pos;
                            while (!Char.IsWhiteSpace(curTag[pos]) && curTag[pos] != '/' && curTag[pos] != '>')
                                pos++;
                            endPossTmp = pos;

                            if (ok && beginPossTmp < endPossTmp)
                            {
                                // Quotes are inserted at the end first so the start index stays
                                // valid; both indices then move to the inner range.
                                curTag = curTag.Insert(endPossTmp++, "\"");
                                curTag = curTag.Insert(beginPossTmp++, "\"");

                                pos = endPossTmp;
                            }
                        }
                        if (ok && beginPossTmp < endPossTmp)
                        {
                            tagstruct.BeginPoss.Add(beginPossTmp);
                            tagstruct.EndPoss.Add(endPossTmp);
                        }
                    }
                }

                // With no recorded values the tag is handled like any other. Otherwise tagstruct
                // takes over and the function returns early, skipping the meta rewriting below.
                if (tagstruct.BeginPoss.Count == 0)
                {
                    tagstruct.Valid = false;
                }
                else
                {
                    tagstruct.Valid = true;
                    tagstruct.FullTag = curTag;
                    ProcessTag(curTag);
                    if (curTagName.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "body")
                    {
                        bodyTagFound = true;
                    }

                    return;
                }
            }

            // Once per document the charset declaration is adjusted: the matching meta is replaced
            // when a charset was found; otherwise a utf-8 meta goes after the head tag, or a whole
            // head block after the html tag when there was no head. Without head or html nothing
            // is inserted.
            if (insertEncodingTag)
            {
                if (foundHeader)
                {
                    if (foundEncoding)
                    {
                        if (curTagName == "meta" && curTag == oldEncodingDefinitionTag)
                        {
                            curTag = newEncodingDefinitionTag;
                            insertEncodingTag = false;
                        }
                    }
                    else
                    {
                        if (curTagName == "head")
                        {
                            curTag = curTag + "\r\n" + newEncodingDefinitionTag + "\r\n";
                            insertEncodingTag = false;
                        }
                    }
                }
                else
                {
                    if (curTagName == "html")
                    {
                        curTag = curTag + "\r\n<head>" + newEncodingDefinitionTag + "</head>\r\n";
                        insertEncodingTag = false;
                    }
                }
            }

            // Linked resources are recorded for the preview, and bodyTagFound later controls how
            // the preview is built.
            ProcessTag(curTag);
            if (curTagName.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "body")
            {
                bodyTagFound = true;
            }
        }

        private void ProcessTag(string curTag)
        {
            // The raw tag text is re-parsed with the XML reader to get a structured tag. The
            // writer and reader both use the default UTF-8 encoding, and only a start tag is
            // passed on.
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(curTag);
                    sw.Flush();
                    ms.Position = 0;
                    using (StreamReader sr = new StreamReader(ms))
                    {
                        List<string> structTagNames = config.GetStructuralTagNames();
                        RentaZoXmlReader xmlReader = new RentaZoXmlReader(sr, structTagNames, true);

                        xmlReader.ScriptMarkerCharacters = HTMLConverter.ScriptMarkerCharacters;
                        xmlReader.TreatScriptTagsAsHtml = true;
                        xmlReader.Read();
                        if (xmlReader.State == RentaZoXmlReaderStates.stag)
                        {
                            RentaZoXmlITag tag = xmlReader.Tag;
                            ProcessTag(tag);
                        }
                    }
                }
            }
        }

        private void ProcessTag(RentaZoXmlITag tag)
        {
            if (tag == null)
            {
                return;
            }
            // Lets the preview collect files the tag refers to, so ImportFinished can copy them
            // next to the preview.
            this.previewResources.HandleLinkedResources(tag);
        }

        private bool handleComment(StringBuilder sb)
        {
            // Returns false for anything that does not start with "<!--", so readTag parses it as
            // a normal tag.
            if (sb.Length < 4 || sb.ToString(0, 4) != "<!--")
            {
                return false;
            }

            // readTag stops at the first '>', so a comment containing '>' arrives cut short; the
            // rest is read up to "-->" or end of input. Example: "<!-- a > b -->" arrives as "<!--
            // a >" and is completed here.
            if (sb.ToString(sb.Length - 3, 3) != "-->")
            {
                sb.Append(tagClosingWS);    //nagyon fura: kiengedi (lsd. sorrend): <!-- comment -->--!>, tehát as tagClosingWS folyik bele a while ciklusba is!
                tagClosingWS = "";
            }
            int c;
            while (sb.ToString(sb.Length - 3, 3) != "-->" && (c = inputStream.Peek()) >= 0)
                sb.Append((char)inputStream.Read());
            //a --- miatt ugye elment a >-ig, de ott nem volt -->, ezert tovabb ment inputStream-nyi vagy IOexception-ig (XMLConverterben textre fog visszakonvertalodni pl.)

            curTagName = "/";
            // With ShowComments on and outside an ignored block, the comment body is replayed as
            // text between "<!--" and "-->" objects. commentPos 0 starts that replay, and the
            // closing marker (or a lone '>') is cut off the body. Otherwise the whole comment
            // becomes one closed tag.
            if (config.ShowComments && !ignoring)
            {
                curTag = "<!--";
                curTagIsClosing = false;
                commentPos = 0;
                comment = sb.ToString(4, sb.Length - 4);
                if (comment.Length >= 3 && comment.EndsWith("-->"))
                {
                    comment = comment.Substring(0, comment.Length - 3);
                }
                else if (comment.Length >= 1 && comment.EndsWith(">"))
                {
                    comment = comment.Substring(0, comment.Length - 1);
                }
            }
            else
            {
                curTag = sb.ToString();
                curTagIsClosing = true;
                commentPos = 1;
                comment = "";
            }
            return true;
        }

        /// <summary>
        /// Collects text, whitespace and tags into curTag until the closing tag with the same name,
        /// or end of input. The ignoring flag makes comments inside the block stay part of it.
        /// Example: "&lt;script&gt;if(a&lt;b)x();&lt;/script&gt;" ends at the token
        /// "&lt;b)x();&lt;/script&gt;" because it contains "&lt;/script".
        /// </summary>
        private void ignoreTag(bool scriptStyle)
        {
            ignoring = true;
            string srcTagName = curTagName;
            string srcTag = curTag;
            string wstmp = tagLeadingWS;
            bool first = true;
            while ((srcTagName != curTagName || !curTagIsClosing) && inputStream.Peek() >= 0)
            {
                srcTag += tagClosingWS;
                tagClosingWS = "";
                srcTag += readText();
                readTag();	//readTag may read only whitespaces
                srcTag = srcTag + tagLeadingWS + curTag;

                if (first)
                {
                    first = false;
                    // When the first token after the opening tag is a comment, the substring test
                    // is turned off, so only a real closing tag ends the block.
                    if (curTagName == "/") scriptStyle = false;
                }

                if (scriptStyle && curTag.Contains("</" + srcTagName))
                {
                    curTagName = srcTagName;
                    curTagIsClosing = true;
                }
            }
            // The opening tag's leading whitespace is restored, and the block is reported as a
            // closed tag named after the opening one.
            tagLeadingWS = wstmp;
            curTagName = srcTagName;
            curTag = srcTag;
            curTagIsClosing = true;
            ignoring = false;
        }

        public override void ImportFinished()
        {
            if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter)
            {
                // A zero-length plain-text part writes no text but flushes every tag still queued,
                // so the end of the document reaches the .mrd before the streams close.
                ReplaceCurrentSegmentPartWithID("L0", 0, 0);
                inputStream.Close();
                outputStream.Close();

                // Non-interactive runs reset and return here, so no preview is built and no
                // resources are copied.
                if (AppDefines.RunningInNonInteractiveEnvironment)
                {
                    this.ResetFilter();
                    return;
                }

                try
                {
                    if (createPreview)
                    {
                        CreateHTMLPreviewFiles();
                    }
                }
                catch (Exception e)
                {
                    if (progressListener != null)
                    {
                        // With a progress listener a preview failure is only logged as a warning;
                        // without one it is rethrown.
                        this.progressListener.LogWarning(RentaZoResourceManager.Instance.GetString("DocConverters.CreatePreviewFilesError") + e.Message);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            else
            {
                xmlConverter.ImportFinished();

                if (this.rhcc != null)
                {
                    // The RoboHelp catalog is appended to the .mrd the XML converter wrote;
                    // xmlBasedExport reads it back with RoboHelpContentCatalog.ProcessMRDFile.
                    String mrdFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";
                    using (FileSystemStream mrdFileStream = this.FileSystem.FileStream.New(mrdFilePath, FileMode.Append))
                    {
                        rhcc.SaveToStream(mrdFileStream);
                    }
                }

                config.HasProcessingInstructionAttributes = xmlConverter.HasProcessingInstructionAttributes;

                try
                {
                    // The intermediate .xml is removed, and a failure to delete it is ignored.
                    FileSystem.File.Delete(workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".xml");
                }
                catch
                {
                }
            }

            // Linked resources gathered during parsing are copied from the source folder into the
            // ".preview" folder; a failure is stored in previewCreationFailed instead of being
            // thrown.
            if (createPreview)
            {
                try
                {
                    string tmp = "";
                    Encoding assumedEncoding = detectEncoding(this.origFilePath, ref tmp);
                    previewResources.CopyResources(Path.GetDirectoryName(this.origFilePath),
                                                   workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".preview");
                }
                catch (Exception e)
                {
                    this.previewCreationFailed = e;
                }
            }

            this.ResetFilter();
        }

        private void ResetFilter()
        {
            // Resets encoding detection, meta rewriting and attribute-tag state so the next
            // document starts detection from scratch, and drops the XML converter.
            this.encoder = System.Text.Encoding.GetEncoding(1252);
            this.utf8Encoder = System.Text.Encoding.GetEncoding("UTF-8");
            this.foundHeader = false;
            this.foundEncoding = false;
            this.insertEncodingTag = false;
            this.oldEncodingDefinitionTag = null;
            this.newEncodingDefinitionTag = null;
            this.tagstruct = new TagStruct();
            this.tagLeadingWS = "";
            this.tagClosingWS = "";
            this.previewCreationFailed = null;
            this.bodyTagFound = false;
            rhcc = null;
            this.xmlConverter = null;
        }

        private void CreateHTMLPreviewFiles()
        {
            AddMessageToProgressDlg(RentaZoResourceManager.Instance.GetString("Import.CreatePreview"), false);
            // Progress is pushed to fixed shares of MaxProgress around the conversion step.
            ProgressN = (int)(MaxProgress * 0.5); //50%
            string MRDFilePath = workingDirectory;

            String MRDFilePathTmp = workingDirectory +
                                    Path.DirectorySeparatorChar + workingFileName + ".preview";

            if (!FileSystem.Directory.Exists(MRDFilePathTmp))
            {
                FileSystem.Directory.CreateDirectory(MRDFilePathTmp);
            }
            ProgressN = (int)(MaxProgress * 0.6); //60%
            // Turns the segmented .mrd into an .htmlp file inside the ".preview" folder;
            // bodyTagFound is passed so the conversion knows whether the source had a body tag.
            Convert2HtmlpFromHTML(segmentedFilePath, MRDFilePathTmp + Path.DirectorySeparatorChar + workingFileName + ".htmlp",
                            (float)ProgressN, (float)this.MaxProgress, this.bodyTagFound);

            ProgressN = MaxProgress; //100% //done at import, but could restart...

        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status,
            string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
        {
            // config is null when Configuration was set to a non-HTML type; export then falls back
            // to the legacy format.
            if (config == null)
            {
                config = new HTMLFilterConfiguration();
                config.ImportType = HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter;
            }

            string tmpfile = null;
            // Output goes to a temporary file first, so font substitution can rewrite it before
            // the result is copied over the target.
            using (TempPathHelper.GetTempFileForScope(out tmpfile, null, null))
            {
                if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter)
                {
                    legacyExport(segmentedText, tmpfile);
                }
                else
                {
                    xmlBasedExport(segmentedText, tmpfile, docExportInfo);
                }

                // Font substitution reads the temporary file in the real output encoding; the copy
                // then clears the read-only flag and keeps the original write time.
                HTMLFontSubstitutionHelper.DoFontSubstitution(Encoding.GetEncoding(config.RealOutputEncodingKey),
                    tmpfile, docExportInfo.ExportExtraInfo.FontSubstitutionData, docExportInfo.LanguagePair);
                IOHelper.CopyFileWithoutReadonlyFlagKeepOriginalWriteTime(tmpfile, targetPath);
            }
        }

        /// <summary>
        /// Reads the segmented .mrd as UTF-8. "##" becomes one '#', and "#n#" is replaced by the
        /// translated parts when n is the next expected ID. Output is flushed in chunks of about
        /// 2048 characters.
        /// </summary>
        private void legacyExport(ExSegmentCollection segmentedText, string targetPath)
        {
            segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";

            using (FileSystemStream fileSystemStream = FileSystem.FileStream.New(targetPath, FileMode.Create, FileAccess.Write))
            {
                using (FileSystemStream inputStream = FileSystem.File.OpenRead(this.segmentedFilePath))
                {
                    using (StreamReader reader = new StreamReader(inputStream, Encoding.UTF8))
                    {
                        Progress = 0;
                        MaxProgress = (int)reader.BaseStream.Length;
                        exportBuffer = new StringBuilder();
                        currentSegment = 0;
                        currentPart = -1;

                        int partID = 1;
                        string partIDStr;
                        int ch;

                        while (((ch = reader.Read()) >= 0) && !Cancelled)
                        {
                            ProgressN = (int)reader.BaseStream.Position;
                            if ((char)ch != '#')
                            {
                                exportBuffer.Append((char)ch);
                            }
                            else
                            {
                                if (((ch = reader.Peek()) >= 0) && ((char)ch == '#'))
                                {
                                    exportBuffer.Append((char)reader.Read());
                                    continue;
                                }

                                partIDStr = "";
                                while (((ch = reader.Peek()) >= 0) && ((char)ch != '#'))
                                    partIDStr += ((char)reader.Read()).ToString();

                                reader.Read();
                                // IDs are matched strictly in sequence 1, 2, 3. A marker with any
                                // other content writes only the text between its '#' signs and
                                // does not advance partID.
                                if (partIDStr == partID.ToString())
                                {
                                    exportSegmentPart(segmentedText, fileSystemStream, partID);
                                    partID++;
                                }
                                else
                                {
                                    exportBuffer.Append(partIDStr);
                                }
                            }
                            if (exportBuffer.Length >= 2048)
                            {
                                byte[] bytesToWrite = Encoding.UTF8.GetBytes(exportBuffer.ToString());
                                fileSystemStream.Write(bytesToWrite, 0, bytesToWrite.Length);
                                exportBuffer.Remove(0, exportBuffer.Length);
                            }

                        }
                        if (exportBuffer.Length > 0)
                        {
                            byte[] tmp = Encoding.UTF8.GetBytes(exportBuffer.ToString());
                            fileSystemStream.Write(tmp, 0, tmp.Length);
                            exportBuffer.Remove(0, exportBuffer.Length);
                        }
                    } // StreamReader
                }//inputStream
            }
        }

        /// <summary>
        /// ProcessMRDFile returns the catalog and a path that serves as the alternative .mrd for
        /// the XML converter. The converter exports into memory, and the postprocessor writes the
        /// target and restores RoboHelp content through the catalog.
        /// </summary>
        private void xmlBasedExport(ExSegmentCollection segmentedText, string targetPath, DocumentExportInfo docExportInfo)
        {
            String mrdFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";
            string path;
            rhcc = RoboHelpContentCatalog.ProcessMRDFile(mrdFilePath, out path);

            this.LanguagePair = docExportInfo.LanguagePair;
            ConfigureXmlConverter(false, path);
            MemoryStream memStream = xmlConverter.ExportDocumentIntoStream(segmentedText, docExportInfo);
            try
            {
                HTMLPostprocessor postproc = new HTMLPostprocessor(memStream, targetPath, config, docExportInfo);
                postproc.ProcessFile(rhcc);

                // A separate file produced by ProcessMRDFile is removed once the postprocessor
                // succeeds.
                if (mrdFilePath.CompareTo(path) != 0)
                {
                    FileSystem.File.Delete(path);
                }
            }
            catch
            {
                try
                {
                    // On any failure a half-written target is deleted, ignoring a failed delete,
                    // before the exception is rethrown.
                    FileSystem.File.Delete(targetPath);
                }
                catch
                { }
                throw;
            }
        }

        private string changeToEntity(string text)
        {
            // '&' is replaced first so the entities added afterwards are not escaped again: "a<b &
            // c" becomes "a&lt;b &amp; c".
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace(((char)160).ToString(), "&nbsp;");
        }

        /// <summary>
        /// Writes every segment part whose numeric ID is at most nextID. currentSegment and
        /// currentPart are cursors kept between calls, and when the walk reaches a part with a
        /// higher ID it steps back one so that part comes next time. Parts end at the recorded tag
        /// positions in the segment text.
        /// </summary>
        private void exportSegmentPart(ExSegmentCollection segments, Stream outputStream, int nextID)
        {
            while (true)
            {
                if (currentSegment >= segments.Count)
                {
                    return;
                }

                currentPart++;
                if (currentPart >= segments[currentSegment].SegmentParts.Length)
                {
                    currentSegment++;
                    currentPart = -1;
                }
                else if (toInt(segments[currentSegment].SegmentParts[currentPart].PartID) > nextID)
                {
                    currentPart--;
                    return;
                }
                else
                {
                    /* if this is the first segpart read the possible formatTags */
                    if (currentPart == 0)
                    {
                        ExSegment segment = segments[currentSegment];
                        segmentText = segment.Text;
                        partEnds.Clear();
                        foreach (ExTag tmp in segment.SegmentParts)
                        {
                            partEnds.Add(tmp.pos);
                        }
                        format.Clear();
                        foreach (ExCharFormat tmp in segment.CharFormats)
                        {
                            format.AddFormatPair(tmp.Start, tmp.Length, tmp.FormatType);
                        }
                    }

                    int start = (currentPart > 0 ? (int)partEnds[currentPart - 1] : 0);
                    int end = (int)partEnds[currentPart];

                    string destChunk = segmentText.Substring(start, end - start);
                    string result = "";
                    int pFormat = 0;
                    /* add formatTags to the current segment part */
                    while ((format.Count > 0) && ((format[0].Position < end) || ((format[0].Position == end) && (format[0].IsClosing))))
                    {
                        pFormat = format[0].Position;
                        result += changeToEntity(destChunk.Substring(0, pFormat - start)) + format[0].Tag;
                        destChunk = destChunk.Remove(0, pFormat - start);
                        format.RemoveAt(0);

                        start = pFormat;
                    }
                    // Whatever text remains after the last format entry is escaped and appended; a
                    // part with no formats goes through here in one piece.
                    if (pFormat < end)
                    {
                        pFormat = end;
                        result += changeToEntity(destChunk.Substring(0, pFormat - start));
                        destChunk = destChunk.Remove(0, pFormat - start);
                        start = pFormat;
                    }

                    /* write the result into the file */
                    exportBuffer.Append(result);
                }
            }
        }

        private int toInt(string partID)
        {
            int res = 0;
            // Only the leading digits count: "12a" gives 12, while "L3" and "" give 0. The value
            // is not checked for overflow.
            for (int i = 0; (i < partID.Length) && (partID[i] >= '0' && partID[i] <= '9'); i++)
            {
                res *= 10;
                res += (partID[i] - '0');
            }
            return res;
        }

        public override void CleanupAfterException()
        {
            if (config.ImportType == HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter)
            {
                // Each close is tried separately with failures ignored, so a null or
                // already-closed stream does not stop the cleanup.
                try
                {
                    inputStream.Close();
                }
                catch { }
                try
                {
                    outputStream.Close();
                }
                catch { }
            }
            else
            {
                if (this.xmlConverter != null)
                {
                    this.xmlConverter.CleanupAfterException();
                }

                try
                {
                    FileSystem.File.Delete(workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".xml");
                }
                catch { }
            }
            // State is reset on both paths so the converter can be reused after a failed import.
            this.ResetFilter();
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region member fields

        private string origFilePath;
        private string segmentedFilePath;
        /// <summary>
        /// Holds the detection reader during detectEncoding and the real source reader afterwards;
        /// readText, readTag and getNextChar all read from whichever is current.
        /// </summary>
        private StreamReader inputStream;
        private Stream outputStream;

        private bool foundHeader;
        private bool foundEncoding;
        private bool insertEncodingTag;
        private string oldEncodingDefinitionTag;
        private string newEncodingDefinitionTag;
        private System.Text.Encoding encoder = System.Text.Encoding.GetEncoding(1252);
        private System.Text.Encoding utf8Encoder = System.Text.Encoding.GetEncoding("UTF-8");
        /// <summary>
        /// Holds a tag with translatable attribute values: FullTag, the value ranges in
        /// BeginPoss/EndPoss and the read cursor CurrentPos. getNextChar emits it only while Valid
        /// is set.
        /// </summary>
        private TagStruct tagstruct = new TagStruct();
        /// <summary>
        /// tagLeadingWS is the whitespace read before the current token; tagClosingWS is whitespace
        /// read after it, reused as the next token's leading whitespace.
        /// </summary>
        private string tagLeadingWS = "";
        private string tagClosingWS = "";
        private AdditionalPreviewResources previewResources = new AdditionalPreviewResources();
        private HTMLFilterConfiguration config = new HTMLFilterConfiguration();

        private StringBuilder textBuffer = new StringBuilder();
        private bool afterTag = true;
        private string comment = "";
        private string peekBuffer = "";
        /// <summary>
        /// The comment replay cursor; 1 with an empty comment means no replay is pending, 0 starts
        /// one.
        /// </summary>
        private int commentPos = 1;
        /// <summary>
        /// Parallel lists: tagBuffer holds queued tag text and tagPositionBuffer its absolute text
        /// offset; both are consumed from the front in step.
        /// </summary>
        private ArrayList tagBuffer = new ArrayList();
        private ArrayList tagPositionBuffer = new ArrayList();
        private bool isLastTagSegmentBreaker = true;
        private string preformattedWSBuffer = "";
        private StringBuilder passedText = new StringBuilder();
        /// <summary>
        /// Characters already produced but not yet returned, including escape markers, handed out
        /// one per getNextChar call.
        /// </summary>
        private StringBuilder GetNextCharReturnBuffer = new StringBuilder();

        RoboHelpContentCatalog rhcc;

        private bool ignoring;
        /// <summary>
        /// Count of text characters already written to the .mrd, the base for the positions
        /// recorded by pushObject.
        /// </summary>
        private int processedChars;
        private char delayedChar;
        private string curTag;
        private string curTagName;
        private bool curTagIsClosing;
        private bool isPre;
        private bool noRead;
        private int preformattedWSPosition;
        /// <summary>
        /// Export cursors kept between exportSegmentPart calls; currentPart -1 means the next step
        /// starts the segment's first part.
        /// </summary>
        private int currentSegment;
        private int currentPart;
        private StringBuilder exportBuffer;

        // tmp
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Scratch builders reused by readTag: sb gathers tag text, ws gathers whitespace runs;
        /// both are emptied before each use.
        /// </summary>
        private StringBuilder ws = new StringBuilder();
        private string segmentText = "";
        private ArrayList partEnds = new ArrayList();
        private FormatList format = new FormatList();
        private ArrayList formatPositions = new ArrayList();
        private ArrayList formatTags = new ArrayList();

        private bool bodyTagFound = false;

        private XMLConverter xmlConverter = null;
        #endregion

        #region Additional features        
        #region HTML support
        /// <summary>
        /// Passed to both the XML reader and the XML converter as script marker characters.
        /// </summary>
        internal static char[] ScriptMarkerCharacters = { '?', '%' };
        #endregion
        #endregion
    }
}
