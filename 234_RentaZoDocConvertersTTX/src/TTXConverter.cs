/*
 * Converts a TTX XML document into segments and back. OpenDocument picks the text encoding, opens
 * a reader on the source and a writer on an intermediate .mrd file in the working directory, and
 * hands both to the managers wired together in the constructor. ImportTTXDocument then walks the
 * XML node by node: it copies structure to the .mrd file, turns Tu elements and loose text into
 * segments reported to the controller, and records where each segment was placed.
 * ExportTTXDocument later reads that .mrd file back, merges in the translated segments and writes
 * the final document. Import needs SetController and OpenDocument first and ImportFinished
 * afterwards, while export reads only the .mrd file from disk.
 */
namespace RentaZo.DocConverters.TTX
{
    using RentaZo.DocConverterFramework;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.DocConverterFramework.Sdk.UI;
    using RentaZo.Common;
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Loose text gathered for segmentation lives in the static lists ImportTextList and
    /// ImportRemTextList, which TextManager also reads and refills directly, so they are shared by
    /// every instance of this class.
    /// </summary>
    public class TTXConverter : DocumentConverterBase
    {

        /// <summary>
        /// Links the managers to each other once, before any reader or writer exists, so TUManager
        /// can reach the text, ut and translation managers; OpenDocument and ExportTTXDocument
        /// later fill in the shared reader, writer and XmlHelper.
        /// </summary>
        public TTXConverter()
        {
            translationManager.TUManager = tuManager;
            tuManager.UTManager = utManager;
            tuManager.TranslationManager = translationManager;
            tuManager.TextManager = textManager;
            textManager.UTManager = utManager;
        }

        public override string ToString()
        {
            return "TTX Filter";
        }

        /// <summary>
        /// Must be called before ImportTTXDocument, whose segmentation and segment events all go
        /// through this controller; TUManager also gets a back reference to this converter.
        /// </summary>
        public void SetController(ConvertController controller)
        {
            this.controller = controller;
            tuManager.converter = this;
        }

        /// <summary>
        /// Fixes the .mrd path, which ExportTTXDocument recomputes the same way, so import and
        /// export meet on the same intermediate file; the working directory is created if it is
        /// missing.
        /// </summary>
        public override void OpenDocument(string filePath)
        {
            origFilePath = filePath;
            segmentedFilePath = workingDirectory + "\\" + workingFileName + ".mrd";

            if (!System.IO.Directory.Exists(workingDirectory))
            {
                System.IO.Directory.CreateDirectory(workingDirectory);
            }

            try
            {

                // The encoding comes from the O-Encoding attribute of UserSettings, or is UTF-8
                // when there is none.
                Encoding enc = getEncoding(filePath);
                StreamReader inputStreamReader = new StreamReader(filePath, enc);
                XmlSanitizingStreamReader xmlSanitizingStreamReader = new XmlSanitizingStreamReader(inputStreamReader.BaseStream);
                this.reader = new XmlTextReader(xmlSanitizingStreamReader);
                // With XmlResolver null, no external entities or DTDs are resolved while reading.
                this.reader.XmlResolver = null;

                // test reading UTF8 file as UTF16 to see if it fits better
                try
                {
                    // One Read serves as a probe: if the first node parses, this reader is
                    // discarded and a fresh one over a new stream replaces it, so the import
                    // starts at the beginning of the file.
                    this.reader.Read();
                    this.reader.Close();
                    xmlSanitizingStreamReader.Close();

                    xmlSanitizingStreamReader = new XmlSanitizingStreamReader(new StreamReader(filePath, enc).BaseStream);
                    this.reader = new XmlTextReader(xmlSanitizingStreamReader);
                }
                catch (Exception)
                {
                    // If the probe throws, the file is reopened as UTF-16 (Encoding.Unicode)
                    // instead of the detected encoding.
                    this.reader.Close();
                    xmlSanitizingStreamReader.Close();
                    xmlSanitizingStreamReader = new XmlSanitizingStreamReader(new StreamReader(filePath, Encoding.Unicode).BaseStream);
                    this.reader = new XmlTextReader(xmlSanitizingStreamReader);
                }
                // end of testing reading UTF8 file as UTF16 to see if it fits better
                this.reader.XmlResolver = null;
                // WhitespaceHandling.All keeps every whitespace node, so importCurrXmlNode can
                // copy layout whitespace to the .mrd output.
                this.reader.WhitespaceHandling = WhitespaceHandling.All;
                // The .mrd output is written as UTF-16 whatever encoding the input used.
                this.writer = new XmlTextWriter(segmentedFilePath, Encoding.Unicode);
                this.xmlHelper = new XmlHelper(reader, writer);

                // All four managers share one reader, writer and XmlHelper, so whichever manager
                // reads a node moves the position for all of them.
                translationManager.reader = tuManager.reader = utManager.reader = textManager.reader = this.reader;
                translationManager.writer = tuManager.writer = utManager.writer = textManager.writer = this.writer;
                translationManager.xmlHelper = tuManager.xmlHelper = utManager.xmlHelper = textManager.xmlHelper = this.xmlHelper;

                // Segment building uses the converter's current configuration.
                segmentManager.configuration = configuration;
            }
            catch (Exception)
            {
                // On failure anything already opened is closed and the exception is rethrown
                // unchanged.
                if (reader != null)
                {
                    reader.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                throw;
            }
        }

        /// <summary>
        /// Scans the header with a separate reader until Body or end of file. When UserSettings is
        /// found, its O-Encoding value is matched case-insensitively against each installed
        /// encoding's display name and name, then against the values of the OEncodingDictionary
        /// resource, whose matching key names the encoding. A value that matches neither raises a
        /// noncritical processing exception; a missing UserSettings or O-Encoding attribute gives
        /// UTF-8.
        /// </summary>
        private Encoding getEncoding(string filePath)
        {
            // This first pass uses a StreamReader with its default encoding; the encoding found
            // here only applies when OpenDocument opens the file again.
            XmlTextReader readerForPreprocessing = new XmlTextReader(new StreamReader(filePath));
            readerForPreprocessing.XmlResolver = null;

            try
            {
                while (!readerForPreprocessing.EOF)
                {
                    // Stopping at Body limits the scan to the header section, where UserSettings
                    // is looked for.
                    if (readerForPreprocessing.Name == "Body")
                    {
                        break;
                    }

                    if (readerForPreprocessing.Name == "UserSettings")
                    {
                        if (!readerForPreprocessing.MoveToAttribute("O-Encoding"))
                        {
                            break;
                        }

                        EncodingInfo[] encodings = Encoding.GetEncodings();
                        foreach (EncodingInfo ei in encodings)
                        {
                            if (ei.DisplayName.ToLower(CultureInfo.InvariantCulture) == readerForPreprocessing.Value.ToLower(CultureInfo.InvariantCulture) || ei.Name.ToLower(CultureInfo.InvariantCulture) == readerForPreprocessing.Value.ToLower(CultureInfo.InvariantCulture))
                            {
                                readerForPreprocessing.Close();
                                return ei.GetEncoding();
                            }
                        }
                        // The resource set is read for the invariant culture.
                        System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RentaZo.DocConverters.TTX.OEncodingDictionary", System.Reflection.Assembly.GetExecutingAssembly());
                        CultureInfo ci = new CultureInfo("");
                        using (System.Resources.ResourceSet resources = rm.GetResourceSet(ci, true, true))
                        {
                            System.Collections.IDictionaryEnumerator dicEnum = resources.GetEnumerator();
                            while (dicEnum.MoveNext())
                            {
                                if ((dicEnum.Value as string).ToLower(CultureInfo.InvariantCulture) == readerForPreprocessing.Value.ToLower(CultureInfo.InvariantCulture))
                                {
                                    // Underscores in the key become hyphens before the lookup, so
                                    // a key written as x_y is looked up as x-y.
                                    System.Text.Encoding retEncoding = System.Text.Encoding.GetEncoding((dicEnum.Key as string).Replace("_", "-"));
                                    readerForPreprocessing.Close();
                                    return retEncoding;
                                }
                            }
                        }
                        string errorFormat = RentaZoResourceManager.Instance.GetString("TTXConverter.InvalidOEncoding");
                        string errorMessage = string.Format(errorFormat, readerForPreprocessing.Value);
                        AsyncProcessingBase.ProcessingNoncriticalException.Throw(errorMessage);
                    }
                    readerForPreprocessing.Read();
                }
            }
            finally
            {
                readerForPreprocessing.Close();
            }
            return Encoding.UTF8;
        }

        /// <summary>
        /// Closing the writer finishes the .mrd file that ExportTTXDocument reads later.
        /// </summary>
        public override void ImportFinished()
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (writer != null)
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Each close is wrapped separately, so a failure on one, including a null reader or
        /// writer, does not stop the other from being closed.
        /// </summary>
        public override void CleanupAfterException()
        {
            base.CleanupAfterException();
            try
            {
                reader.Close();
            }
            catch (Exception) { }
            try
            {
                writer.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Main import loop. While no loose text is pending, each pass handles one XML node through
        /// importCurrXmlNode, which returns true at the closing TRADOStag. Once text has been
        /// collected into ImportTextList, the next pass joins it with ImportRemTextList and runs
        /// sentence segmentation on each block. The source flag goes to the segmenter, and align
        /// selects whether the controller receives a segment pair or only the first segment.
        /// </summary>
        public void ImportTTXDocument(string filepath, bool source, bool align, TranslationStatusCollection statusCollection)
        {
            this.source = source;
            this.align = align;
            // The status collection and label counter are reset for each import.
            segmentManager.ImportStatusCollection = statusCollection;
            segmentManager.ImportLabelCounter = 0;
            ImportTextList.Clear();
            ImportRemTextList.Clear();
            bool done = false;
            TextCollection[] textBlockCollections;
            int[] splitIndexes;

            // Moves the reader onto the first node, as importCurrXmlNode expects to be positioned
            // on one.
            reader.Read();
            while (!done)
            {
                if (ImportTextList.Count == 0)
                {
                    // importCurrXmlNode copies or skips the node, or, for text when
                    // ImportUnsegmentedContent is set, fills ImportTextList, which switches the
                    // next pass to segmentation.
                    done = importCurrXmlNode();
                }
                else
                {
                    textBlockCollections = textManager.JoinedCollectionsSplitByWS;
                    ImportRemTextList.Clear();
                    for (int i = 0; i < textBlockCollections.Length; i++)
                    {
                        splitIndexes = new int[0];
                        // splitIndexes comes back with one entry per split point, so n split
                        // points give n+1 sentences for FindTextsForSentences.
                        string[] segmentianStrings = controller.segmentBuilder.SegmentTextForTTX(textBlockCollections[i].FullText, ref splitIndexes, source);
                        
                        // A block with no split point is not yet a finished sentence; it stays
                        // pending in ImportRemTextList to be joined with later text or turned into
                        // a TU by createSegmentsForced.
                        if (splitIndexes.Length == 0)
                        {
                            ImportRemTextList.Add(textBlockCollections[i]);
                        }
                        else
                        {
                            if (ImportRemTextList.Count > 0)
                            {
                                createSegmentsForced();
                            }

                            // FindTextsForSentences cuts the block's Text objects to the sentence
                            // lengths and puts any text beyond the last sentence back into
                            // ImportRemTextList.
                            TextCollection[] textCollections = textManager.FindTextsForSentences(segmentianStrings, splitIndexes.Length + 1, textBlockCollections[i]);
                            for (int curTextCollection = 0; curTextCollection < textCollections.Length; curTextCollection++)
                            {
                                int prefixingWSCount = 0;
                                int suffixingWSCount = 0;
                                // Leading and trailing whitespace of the sentence are counted and
                                // passed to GetTUFromTextCollection along with the sentence's
                                // texts.
                                controller.segmentBuilder.WSCountForTTX(textCollections[curTextCollection].FullTextWithWS, ref prefixingWSCount, ref suffixingWSCount);
                                TU tu = tuManager.GetTUFromTextCollection(prefixingWSCount, suffixingWSCount, ref textCollections[curTextCollection]);

                                // An empty or whitespace-only sentence gets no segment; its Text
                                // objects are copied to the .mrd file as Text elements.
                                if ((textCollections[curTextCollection].FullText == String.Empty) || controller.segmentBuilder.IsOnlyWS(textCollections[curTextCollection].FullText))
                                {
                                    for (int j = 0; j < textCollections[curTextCollection].Count; j++)
                                    {
                                        textManager.Write(textCollections[curTextCollection][j]);
                                    }
                                }
                                else
                                {
                                    // When GetSegmentFromTU returns null no segment is reported,
                                    // but the TU is still written.
                                    Segment[] segmentPair = segmentManager.GetSegmentFromTU(ref tu);
                                    if (segmentPair != null)
                                    {
                                        tuManager.CorrectTU(ref tu);
                                        segmentManager.CorrectSegments(ref segmentPair);

                                        // only the last sentence of the block is followed by an object
                                        if (curTextCollection == textCollections.Length - 1)
                                        {
                                            for (int justForRichTextConvert = 0; justForRichTextConvert < segmentPair.Length; justForRichTextConvert++)
                                            {
                                                segmentPair[justForRichTextConvert].HasFollowingObject = true;
                                            }
                                        }

                                        // In align mode only segmentPair[0] reaches the
                                        // controller; otherwise both segments go as a pair.
                                        if (!align)
                                        {
                                            controller.HandleSegmentPairCreated(segmentPair[0], segmentPair[1]);
                                        }
                                        else
                                        {
                                            controller.HandleSegmentCreated(segmentPair[0]);
                                        }
                                        // Every reported segment is recorded in order, and the
                                        // record is written into the .mrd file at the closing
                                        // TRADOStag.
                                        segmentPartLocationMemorizer.addSegmentToNextPosition(segmentPair[0]);
                                    }
                                    tuManager.WriteTU(tu, false, false);
                                }
                            }
                        }
                        // The blocks are already captured in textBlockCollections, so clearing
                        // ImportTextList lets the outer loop return to reading XML nodes.
                        ImportTextList.Clear();
                    }
                }
            }
        }

        private bool CanCauseSegmentPartBreak(XmlTextReader reader)
        {
            if ((reader.NodeType == XmlNodeType.Element) || (reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name == "ut")
                {
                    return true;
                }
            }
            return false;
        }

        // TU - Translation Unit
        private void importHandleTU()
        {
            TU tu = new TU();
            // Missing MatchPercent or Origin attributes become empty strings, so the comparisons
            // below never see null.
            tu.MatchPercent = reader.GetAttribute("MatchPercent");
            if (tu.MatchPercent == null)
            {
                tu.MatchPercent = String.Empty;
            }
            tu.Origin = reader.GetAttribute("Origin");
            if (tu.Origin == null)
            {
                tu.Origin = String.Empty;
            }
            // Example: Origin xtranslate in any letter case with MatchPercent 100 is stored as
            // 101; every other combination stays as read.
            if ((tu.Origin.ToUpper(CultureInfo.InvariantCulture) == "XTRANSLATE") && (tu.MatchPercent == "100"))
            {
                tu.MatchPercent = "101";
            }

            bool done = false;
            bool tuvInside = false;
            bool source = true;
            reader.Read();
            while (!done)
            {
                // HandleStart is told which side this Tuv opens.
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "Tuv"))
                {
                    tuManager.HandleStart(ref tu, source);
                    tuvInside = true;
                }
                else if (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Text)
                {
                    TextCollection tc = new TextCollection();
                    textManager.ImportRead(tc);
                    foreach (Text t in tc)
                    {
                        tuManager.HandleText(ref tu, t, source);
                    }
                }
                else if (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Whitespace)
                {
                    // Whitespace outside a Tuv, such as between two Tuv elements, is consumed
                    // without being added to the TU.
                    if (tuvInside)
                    {
                        TextCollection tc = new TextCollection();
                        textManager.ImportRead(tc);
                        foreach (Text t in tc)
                        {
                            tuManager.HandleText(ref tu, t, source);
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "ut"))
                {
                    bool internalOnly = false;
                    // Every non-null ut read inside a Tu goes to the current side, whatever
                    // internalOnly comes back as.
                    UT ut = utManager.ImportRead(ref internalOnly);
                    if (ut != null)
                    {
                        tuManager.HandleUT(ref tu, ut, source);
                    }
                }
                else if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "df"))
                {
                    reader.Read();
                }
                else if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "df"))
                {
                    reader.Read();
                }
                else if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "Tuv"))
                {
                    // After the first closing Tuv, all following content counts as target.
                    if (source)
                    {
                        source = false;
                    }
                    reader.Read();
                    tuvInside = false;
                }
                else if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "Tu"))
                {
                    done = true;
                }
                else
                {
                    AsyncProcessingBase.ProcessingNoncriticalException.Throw("Something is wrong, this document can not be imported.");
                }
            }

            Segment[] segmentPair = segmentManager.GetSegmentFromTU(ref tu);
            if (segmentPair != null)
            {
                tuManager.CorrectTU(ref tu);
                segmentManager.CorrectSegments(ref segmentPair);

                // A TU always counts as followed by an object on both sides, unlike loose text,
                // where only the last sentence of a block does.
                segmentPair[0].HasFollowingObject = true;
                segmentPair[1].HasFollowingObject = true;

                if (!align)
                {
                    controller.HandleSegmentPairCreated(segmentPair[0], segmentPair[1]);
                }
                else
                {
                    controller.HandleSegmentCreated(segmentPair[0]);
                }
                segmentPartLocationMemorizer.addSegmentToNextPosition(segmentPair[0]);
            }
            tuManager.WriteTU(tu, false, false);
            // Moves past the closing Tu, which the loop stops on without consuming.
            reader.Read();
        }

        /// <summary>
        /// Appends the current text node, split at line breaks, to ImportTextList; a non-empty list
        /// makes ImportTTXDocument segment on its next pass.
        /// </summary>
        private void importHandleText()
        {
            textManager.ImportRead(ImportTextList);
        }

        /// <summary>
        /// Decides where a ut read outside any Tu goes. When internalOnly comes back true, pending
        /// text is first turned into TUs and the ut is written after them. With nothing pending it
        /// is written in place. Otherwise it is attached as an InternalUT to the last pending Text,
        /// so it travels with that text into segmentation instead of being written ahead of it.
        /// </summary>
        private void importHandleUT()
        {
            bool internalOnly = false;
            UT tmpUt = utManager.ImportRead(ref internalOnly);
            if (tmpUt != null)
            {
                if (internalOnly)
                {
                    createSegmentsForced();
                    utManager.Write(tmpUt);
                }
                else if (ImportRemTextList.Count == 0)
                {
                    utManager.Write(tmpUt);
                }
                else
                {
                    Text t = ImportRemTextList[ImportRemTextList.Count - 1];
                    InternalUT iut = InternalUT.UT2InternalUT(tmpUt);
                    t.utAfterList.Add(iut);
                }
            }
        }

        /// <summary>
        /// Turns every pending Text, ImportRemTextList first and then ImportTextList, into TUs
        /// without sentence segmentation: each collection from JoinedCollectionsSplitByWS becomes
        /// one TU, except empty or whitespace-only ones, which are written as Text elements. Both
        /// lists are cleared before the loop because the blocks are already captured.
        /// </summary>
        private void createSegmentsForced()
        {
            TextCollection[] textBlockCollections = textManager.JoinedCollectionsSplitByWS;
            ImportRemTextList.Clear();
            ImportTextList.Clear();

            for (int i = 0; i < textBlockCollections.Length; i++)
            {
                int prefixingWSCount = 0;
                int suffixingWSCount = 0;
                controller.segmentBuilder.WSCountForTTX(textBlockCollections[i].FullTextWithWS, ref prefixingWSCount, ref suffixingWSCount);
                TU tu = tuManager.GetTUFromTextCollection(prefixingWSCount, suffixingWSCount, ref textBlockCollections[i]);

                if ((textBlockCollections[i].FullText == String.Empty) || controller.segmentBuilder.IsOnlyWS(textBlockCollections[i].FullText))
                {
                    for (int j = 0; j < textBlockCollections[i].Count; j++)
                    {
                        textManager.Write(textBlockCollections[i][j]);
                    }
                }
                else
                {
                    Segment[] segmentPair = segmentManager.GetSegmentFromTU(ref tu);
                    if (segmentPair != null)
                    {
                        tuManager.CorrectTU(ref tu);
                        segmentManager.CorrectSegments(ref segmentPair);

                        segmentPair[0].HasFollowingObject = true;
                        segmentPair[1].HasFollowingObject = true;

                        if (!align)
                        {
                            controller.HandleSegmentPairCreated(segmentPair[0], segmentPair[1]);
                        }
                        else
                        {
                            controller.HandleSegmentCreated(segmentPair[0]);
                        }
                        segmentPartLocationMemorizer.addSegmentToNextPosition(segmentPair[0]);
                    }
                    tuManager.WriteTU(tu, false, false);
                }
            }
        }


        /// <summary>
        /// Handles the node under the reader and returns true only at the closing TRADOStag, which
        /// ends ImportTTXDocument. Header and structural elements are copied to the .mrd file; Tu
        /// elements, and ut and text nodes when ImportUnsegmentedContent is set, go into
        /// segmentation; elements with any other name are skipped without being copied.
        /// </summary>
        private bool importCurrXmlNode()
        {
            // The XML declaration must be kept intact so
            // the output can be read directly as a TTX.

            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                writer.WriteProcessingInstruction(reader.Name, reader.Value);
                reader.Read();
                // whitespace after the processing instruction: it should be kept intact
                while (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Whitespace)
                {
                    this.writer.WriteWhitespace(reader.Value);
                    reader.Read();
                }
                return false;
            }
            switch (reader.Name)
            {
                case "TRADOStag":
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // The recorded segment positions are written just before the closing
                            // TRADOStag, so they end up in the .mrd file that export reads back
                            // with deserializeXml.
                            segmentPartLocationMemorizer.serializeXml(writer);
                        }

                        xmlHelper.writeXmlNode();

                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // The end element is written but not read past; returning true stops
                            // the import loop.
                            return true;
                        }

                        reader.Read();
                        break;
                    }

                case "FrontMatter":
                case "ToolSettings":
                case "UserSettings":
                case "Body":
                    {
                        xmlHelper.writeXmlNode();
                        reader.Read();
                        break;
                    }

                case "Raw":
                    {
                        // A closing Raw first turns pending text into TUs, so that text is written
                        // before the end tag.
                        if ((reader.NodeType == XmlNodeType.EndElement) && (ImportRemTextList.Count > 0))
                        {
                            createSegmentsForced();
                        }

                        xmlHelper.writeXmlNode();
                        reader.Read();
                        break;
                    }
                case "ut":
                    {
                        // With ImportUnsegmentedContent off, the ut and every node inside it are
                        // copied verbatim; readerReady is computed before writing, so the loop
                        // ends right after copying the closing ut or a self-closing ut.
                        if (configuration.ImportUnsegmentedContent)
                        {
                            importHandleUT();
                        }
                        else
                        {
                            bool readerReady = false;
                            while (!readerReady)
                            {
                                readerReady = ((reader.Name == "ut") &&
                                               ((reader.NodeType == XmlNodeType.EndElement) ||
                                                ((reader.NodeType == XmlNodeType.Element) && reader.IsEmptyElement)));
                                // every sub-node of the <ut> is written until its end is reached
                                xmlHelper.writeXmlNode();
                                reader.Read();
                            }
                        }
                        break;
                    }
                case "Tu":
                    {
                        // Pending loose text is turned into TUs first so it lands before the Tu in
                        // the output.
                        createSegmentsForced();
                        importHandleTU();
                        break;
                    }
                // Nameless nodes such as text and whitespace are collected for segmentation when
                // ImportUnsegmentedContent is set and copied unchanged otherwise.
                case "":
                    {
                        if (configuration.ImportUnsegmentedContent)
                        {
                            if (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Text)
                            {
                                importHandleText();
                            }
                            else if (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Whitespace)
                            {
                                importHandleText();
                            }
                        }
                        else
                        {
                            xmlHelper.writeXmlNode();
                            reader.Read();
                        }
                        break;
                    }
                default:
                    {
                        // Nodes with any other name are consumed and left out of the .mrd file.
                        reader.Read();
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// ImportTextList holds text read since the last segmentation pass; ImportRemTextList holds
        /// text still waiting to be joined with it, such as blocks with no sentence split or the
        /// tail after the last sentence.
        /// </summary>
        public static TextCollection ImportTextList = new TextCollection();
        public static TextCollection ImportRemTextList = new TextCollection();

        private ConvertController controller;
        private XmlHelper xmlHelper;
        private XmlTextReader reader;
        private XmlTextWriter writer;

        /// <summary>
        /// Both are set by ImportTTXDocument: source goes to the segmenter, and align selects which
        /// controller event receives the segments.
        /// </summary>
        private bool source;
        private bool align;

        private string origFilePath = String.Empty;
        private string segmentedFilePath = String.Empty;
        private string targetPath = String.Empty;

        /// <summary>
        /// A value that is not a TTXFilterConfiguration is ignored and the current configuration is
        /// kept.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get { return configuration; }
            set
            {
                if (!(value is TTXFilterConfiguration))
                {
                    return;
                }
                this.configuration = (value as TTXFilterConfiguration);
            }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration()
        {
            return new TTXFilterConfiguration();
        }

        TTXFilterConfiguration configuration = new TTXFilterConfiguration();

        TUManager tuManager = new TUManager();
        TranslationManager translationManager = new TranslationManager();
        UTManager utManager = new UTManager();
        TextManager textManager = new TextManager();
        SegmentManager segmentManager = new SegmentManager();
        /// <summary>
        /// Records each reported segment's position during import and, during export, restores
        /// segment collections from that record when the .mrd file holds it.
        /// </summary>
        SegmentPartLocationMemorizer segmentPartLocationMemorizer = new SegmentPartLocationMemorizer();

        /// <summary>
        /// Rebuilds the final document from the .mrd file written during import. With no left
        /// segments the .mrd file is copied to targetPath unchanged. Otherwise the segment lists
        /// are restored from the stored positions when the .mrd file holds them, or used as given,
        /// and the translation manager collects translations and label numbers before
        /// exportCurrXmlNode walks every node and writes it to targetPath.
        /// </summary>
        public void ExportTTXDocument(SegmentCollection _segmentedTextLeft, SegmentCollection _segmentedTextRight, string targetPath, TranslationStatusCollection _statusCollection, DocumentConverterConfigurationBase configuration, DocumentExportInfo docExportInfo)
        {
            if ((docExportInfo == null) || (docExportInfo.LanguagePair == null))
            {
                // A null LanguagePair is rejected as well, reported under the docExportInfo name.
                throw new ArgumentNullException("docExportInfo");
            }

            this.Cancelled = false;
            /*
             * Don't change segmentedTextLeft and segmentedTextRight containers!!!!
             * They are used elsewhere, ...
             */

            segmentedFilePath = workingDirectory + "\\" + workingFileName + ".mrd";

            if (_segmentedTextLeft.Count == 0)
            {
                // Any existing file at targetPath is overwritten.
                File.Copy(segmentedFilePath, targetPath, true);
                return;
            }


            // These empty collections are the targets of restoreSegmentCollections; in the else
            // branch they are replaced by the caller's own collections.
            SegmentCollection segmentedTextLeft = new SegmentCollection();
            SegmentCollection segmentedTextRight = new SegmentCollection();
            TranslationStatusCollection statusCollection = new TranslationStatusCollection();

            // if we have segment restoration information, we 
            // won't export the original internal structure
            if (segmentPartLocationMemorizer.deserializeXml(segmentedFilePath))
            {
                segmentPartLocationMemorizer.restoreSegmentCollections(_segmentedTextLeft, _segmentedTextRight,
                            ref segmentedTextLeft, ref segmentedTextRight, _statusCollection, ref statusCollection);
            }
            else
            {
                segmentedTextLeft = _segmentedTextLeft;
                segmentedTextRight = _segmentedTextRight;
                statusCollection = _statusCollection;
            }

            this.targetPath = targetPath;

            // translation manager settings
            translationManager.ExportlabelCounter = 0;

            // tu manager settings
            tuManager.ExportStatusCollection = statusCollection;
            // Both counters start at zero for each export.
            tuManager.exportTUCounter = 0;

            try
            {
                this.reader = new XmlTextReader(segmentedFilePath);
                this.reader.WhitespaceHandling = WhitespaceHandling.All;
                // The final document is written in UTF-16, like the .mrd file.
                this.writer = new XmlTextWriter(targetPath, Encoding.Unicode);
                this.xmlHelper = new XmlHelper(reader, writer);

                translationManager.reader = tuManager.reader = utManager.reader = textManager.reader = this.reader;
                translationManager.writer = tuManager.writer = utManager.writer = textManager.writer = this.writer;
                translationManager.xmlHelper = tuManager.xmlHelper = utManager.xmlHelper = textManager.xmlHelper = this.xmlHelper;
            }
            catch (Exception)
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                // If the files cannot be opened, both are closed and the error is passed on.
                throw;
            }

            // Translations are collected and label numbers computed before the walk, which hands
            // every Tu and Raw to the translation manager.
            translationManager.GetTranslationsFromSegmentLists(segmentedTextLeft, segmentedTextRight);
            translationManager.CalculateLabelNums();
            segmentManager.configuration = this.configuration;

            reader.Read();
            bool done = false;
            while (!done)
            {
                done = exportCurrXmlNode();
            }
            writer.Flush();
            writer.Close();
            reader.Close();
        }

        /// <summary>
        /// ExportRemTUList runs before the Raw tag is copied, so its output precedes that tag.
        /// </summary>
        private void exportHandleRaw()
        {
            translationManager.ExportRemTUList();
            xmlHelper.writeXmlNode();
            reader.Read();
        }

        private void exportHandleUT()
        {
            UT ut = utManager.ExportReadUT();
            utManager.Write(ut);
        }

        private void exportHandleTU()
        {
            TU tu = tuManager.ExportRead();
            translationManager.ExportHandleTU(tu);
        }

        /// <summary>
        /// Export counterpart of importCurrXmlNode, returning true at the closing TRADOStag. Header
        /// elements are copied, UserSettings is rewritten, ut, Tu and Text elements of the .mrd
        /// file are read by their managers and written back in TTX form, the stored
        /// SegPartLocations block is dropped, and any other named element is skipped.
        /// </summary>
        private bool exportCurrXmlNode()
        {
            // The XML declaration must be kept intact so
            // the output can be read directly as a TTX.

            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                // Whitespace after the declaration needs no loop here, as it is written through
                // the empty-name case.
                writer.WriteProcessingInstruction(reader.Name, reader.Value);
                reader.Read();
                return false;
            }
            switch (reader.Name)
            {
                case "TRADOStag":
                    {
                        xmlHelper.writeXmlNode();
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // If the end element is read, the end of the document was reached.
                            return true;
                        }

                        reader.Read();
                        break;
                    }
                // FrontMatter and ToolSettings jump to the Body case and are copied unchanged.
                case "FrontMatter":
                    goto case "Body";

                case "ToolSettings":
                    goto case "Body";

                case "UserSettings":
                    // must write self-made userSettings cause it was read out in advance
                    exportHandleUserSettings();
                    reader.Read();
                    break;

                case "Body":
                    {
                        xmlHelper.writeXmlNode();
                        reader.Read();
                        break;
                    }
                case "Raw":
                    {
                        exportHandleRaw();
                        break;
                    }
                case "ut":
                    {
                        exportHandleUT();
                        break;
                    }
                case "Tu":
                    {
                        exportHandleTU();
                        break;
                    }
                case "Text":
                    {
                        Text t = textManager.ExportRead();
                        textManager.WriteExport(t);
                        break;
                    }
                case "":
                    {
                        if (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Text)
                        {
                            // For a bare text node ExportRead finds no attributes or internal ut
                            // counts, so only its string content is written.
                            writer.WriteString(textManager.ExportRead().text);
                        }
                        else if (TTXCommon.GetXmlNodeType(reader) == XmlNodeType.Whitespace)
                        {
                            this.writer.WriteString(reader.Value);
                            // the whole document, with whitespaces as well
                            reader.Read();
                        }

                        break;
                    }
                case "SegPartLocations":
                    {
                        // The segment position block stored at import is consumed up to and
                        // including its end tag and never reaches the output.
                        while ((reader.NodeType != XmlNodeType.EndElement) || (reader.Name != "SegPartLocations"))
                        {
                            reader.Read();
                        }
                        reader.Read();
                        break;
                    }
                default:
                    {
                        reader.Read();
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Reads every UserSettings attribute, passes DataType (only HTML or RTF set the document
        /// type), SourceLanguage and TargetLanguage to the managers, then writes a UserSettings
        /// element with the same attributes in the same order.
        /// </summary>
        private void exportHandleUserSettings()
        {
            ArrayList attNameArray = new ArrayList();
            ArrayList attValueArray = new ArrayList();
            xmlHelper.readAllAttributes(ref attNameArray, ref attValueArray);

            for (int i = 0; i < attNameArray.Count; i++)
            {
                if (attNameArray[i].ToString() == "DataType")
                {
                    if (attValueArray[i].ToString() == "HTML")
                    {
                        translationManager.DocumentType = TTXDocumentType.HTML;
                    }
                    else if (attValueArray[i].ToString() == "RTF")
                    {
                        translationManager.DocumentType = TTXDocumentType.RTF;
                    }
                }
                else if (attNameArray[i].ToString() == "SourceLanguage")
                {
                    tuManager.LangSource = attValueArray[i] as string;
                }
                else if (attNameArray[i].ToString() == "TargetLanguage")
                {
                    tuManager.LangTarget = attValueArray[i] as string;
                }
            }
            writer.WriteStartElement("UserSettings");
            xmlHelper.writeAllAttributes(attNameArray, attValueArray);
            writer.WriteEndElement();
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            return null;
        }


        public override ConverterConfiguratorControlBase CreateConfigControl(string fileName)
        {
            return new TTXConfiguratorControl(configuration);
        }

        public override ConverterConfiguratorControlBase GetConfigControl()
        {
            return new TTXConfiguratorControl(configuration);
        }

        public override void ExportDocument(SegmentCollection segmentedText, string targetPath)
        {
        }

        public override char GetNextChar()
        {
            return ' ';
        }
    }
}
