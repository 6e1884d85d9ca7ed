/*
 * Converts SubRip subtitle files into translatable sections and back. Import reads the file in a
 * configured or BOM-detected encoding and splits it into frames with a regex. It turns each
 * frame's text and its b, i, u and font markup into a formatted SectionText. It then writes an
 * HTML preview with one labeled span per label, and a skeleton that keeps counters and timestamps
 * with a labelId placeholder for each text frame. A small XML note records whether the source had
 * a BOM, and it is zipped together with the skeleton. Export unzips the skeleton, puts each
 * section's rendered target in place of its placeholder in order, and warns about rows longer than
 * the configured limit.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Server.Api.DocConverters.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Abstractions;
using RentaZo.Common;
using Bridarix.Utils;
using System.Xml;
using System.IO;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.SRT
{
    /// <summary>
    /// Import and export both cast their configuration to SRTConverterConfiguration and throw
    /// ArgumentException when it is another type, so the same configuration class must reach both
    /// entry points.
    /// </summary>
    public class SRTConverter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentConverter
    {
        public const string ExtensionDescriptionConst = "SRT Files (*.srt)";
        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        /// <summary>
        /// Import writes the preview file to the preview folder and the skeleton and extra-info
        /// files to the skeleton folder. The two skeleton files are then replaced by one archive,
        /// doc.zip, which export finds again by rebuilding the name from sklFileName.
        /// </summary>
        private const string prvFileName = "doc.htmlp";
        private const string sklFileName = "doc.mrd";
        private const string sklExtraInfoFileName = "extraInfo.xml";

        /// <summary>
        /// The extra-info XML is a single element whose attribute holds bool.ToString() of the BOM
        /// check, so it is "True" or "False".
        /// </summary>
        private const string Tag_SRTExtraInformation = "SRTExtraInformation";
        private const string Att_HasBom = "hasbom";

        /// <summary>
        /// Set at the start of both ImportDocument and ExportDocument, and used only for the
        /// progress maximum and the over-limit warnings.
        /// </summary>
        private IProgressContext progressListener;
        /// <summary>
        /// Running id for preview tags. It is pre-incremented in addITagForPreview, so the first
        /// tag gets 1, and its string form is the key in itprevs.
        /// </summary>
        private int globalItagCount;
        /// <summary>
        /// Kept from ExportDocument so that exportFrameWithText can read LineLengthLimit without
        /// passing the configuration through.
        /// </summary>
        private SRTConverterConfiguration exportConfig;
        /// <summary>
        /// Row numbers, across the whole export, whose text is longer than LineLengthLimit. It is
        /// recreated at each export and holds no duplicates.
        /// </summary>
        private List<int> rowsWithLengthOverLimit;

        /// <summary>
        /// Runs the whole import: choose the encoding, record the BOM, split the file into frames,
        /// build a section for each frame with text, write the skeleton and preview side by side,
        /// zip the skeleton files, save the inline-tag preview table, and return the sections with
        /// the tag definition and external preview info.
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            progressListener = pbio.ProgressListener;
            if (progressListener != null)
            {
                progressListener.MaxProgress = 100;
            }

            SRTConverterConfiguration config = documentConverterConfigurationBase as SRTConverterConfiguration;
            if (config == null) { throw new ArgumentException("Wrong configuration"); }

            List<TranslatableSection> sections = new List<TranslatableSection>();
            ParagraphBasedConverterConfigBase configAfterImport = config;

            string prvPath = Path.Combine(pbio.PreviewStorageDir, prvFileName);
            string sklPath = Path.Combine(pbio.SkeletonStorageDir, sklFileName);
            string sklExtraInfoPath = Path.Combine(pbio.SkeletonStorageDir, sklExtraInfoFileName);

            // BOM-based detection is used only when it is enabled and the file really starts with
            // a BOM. Otherwise the configured code page is used, even when auto-detection is on.
            Encoding inputEncoding;
            if (config.AutoDetectImportEncoding && checkBom(pbio.FilePath))
            {
                inputEncoding = determineEncoding(pbio.FilePath);
            }
            else
            {
                inputEncoding = Encoding.GetEncoding(config.InputEncoding);
            }
            // A null encoding falls back to AutoEncoding, and that code page is written back into
            // the configuration. The configuration object is also returned as ConfigAfterImport,
            // so changes made here reach export.
            if (inputEncoding == null) { inputEncoding = Encoding.GetEncoding(config.AutoEncoding); config.InputEncoding = inputEncoding.CodePage; }
            // Copying the input code page into OutputEncoding makes export write in the same
            // encoding the file was read in.
            if (config.OutputEncodingSameAsInput) { config.OutputEncoding = inputEncoding.CodePage; }

            // The BOM note is written before the file is read, and the file is opened again to
            // check for it, so the result does not depend on the encoding chosen above.
            writeSkeletonExtraInformation(pbio);

            string content = FileSystem.File.ReadAllText(pbio.FilePath, inputEncoding);
            // Each match is one frame: a counter line, a "start --> end" line, and then text up to
            // a blank line that comes before the next counter, or up to the trailing newlines at
            // the end. With "1\r\n00:00:01,000 --> 00:00:02,000\r\nHello\r\nWorld\r\n\r\n2\r\n..."
            // the groups are counter "1", start "00:00:01,000", end "00:00:02,000" and subtitle
            // "Hello\r\nWorld". Singleline lets the subtitle span lines.
            string pattern = string.Empty;
            pattern += @"(?<counter>\d+?)(?:\r?\n)+";
            pattern += @"(?<timestamp>(?<start>.+?) --> (?<end>.+?))(?:\r?\n)+?";
            pattern += @"(?<subtitle>.*?(?=(?:(?:\r?\n){2,}\d+?\r?\n)|(?:\r?\n)*$))";
            MatchCollection matchedSubtitles = Regex.Matches(content, pattern, RegexOptions.Singleline);

            // Preview settings for the subtitle preview. Wpm and Cps are added only when set,
            // while LineLengthLimit is always present.
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (config.PreviewWebBaseUrl != null)
            {
                info["WebPreviewBaseUrl"] = config.PreviewWebBaseUrl;
            }
            if (config.PreviewWpm.HasValue)
            {
                info["Wpm"] = config.PreviewWpm.ToString();
            }
            if (config.PreviewCps.HasValue)
            {
                info["Cps"] = config.PreviewCps.ToString();
            }
            info["LineLengthLimit"] = config.LineLengthLimit.ToString();

            ExternalPreviewInfo externalPreview = new ExternalPreviewInfo(info, new Dictionary<int, string>());
            PreviewState previewState = PreviewState.Missing;
            
            // The preview and the skeleton are written in the same pass over the frames, both in
            // the input encoding, so skeleton placeholders and preview spans use the same label
            // ids.
            using (FileSystemStream fss = FileSystem.File.Create(prvPath))
            using (StreamWriter prvWriter = new StreamWriter(fss, inputEncoding))
            using (FileSystemStream skeletonFss = FileSystem.File.Create(sklPath))
            using(StreamWriter skeletWriter = new StreamWriter(skeletonFss, inputEncoding))
            {
                prvWriter.WriteLine("<html><body>");

                // Label ids keep counting across frames. A frame's first label is the number in
                // its skeleton placeholder, and every id appears as a data-labIdx span in the
                // preview.
                int globalLabelId = 0;
                for (int s = 0; s < matchedSubtitles.Count; s++)
                {
                    Match match = matchedSubtitles[s];
                    string counter = match.Groups["counter"].Value;
                    string timestamp = match.Groups["timestamp"].Value;
                    string rawSubtitle = match.Groups["subtitle"].Value;

                    // A frame whose text is empty or only whitespace gets no section. Its raw text
                    // goes straight into the skeleton, and export copies it back as it is because
                    // it has no "labelId[" marker.
                    if (!string.IsNullOrWhiteSpace(rawSubtitle))
                    {
                        // convertWS changes the text in place by dropping the '\n' of each "\r\n"
                        // and adding tags. It must run before the section is created so that the
                        // end points match the final character positions.
                        SectionText formattedSource = createFormattedSection(rawSubtitle);
                        List<int> endPoints;
                        convertWS(formattedSource, config.NewlineHandlingMode, out endPoints);

                        TranslatableSection tsection = createTranslatableSection(formattedSource, config.NewlineHandlingMode, config.RegexBasedSegmentationMode);
                        sections.Add(tsection);

                        // The skeleton's third line for this frame is only a placeholder holding
                        // the frame's first label id. Export relies on the marker text and on the
                        // order of the sections, not on the number.
                        writeSkeleton(skeletWriter, counter, timestamp, $"labelId[{globalLabelId}]", s == matchedSubtitles.Count - 1);

                        // Each end point gets a segment meta that cannot be split or resegmented,
                        // and the meta carries its label. For the two-line text "A\nB",
                        // break-segment mode gives end points [2, 3] with labels 0 and 0.
                        // Structural-newline mode gives [1, 3] with labels 0 and 1.
                        List<int> labelIds = new List<int>();
                        for (int i = 0; i < endPoints.Count; i++)
                        {
                            int pos = endPoints[i];

                            labelIds.Add(globalLabelId);
                            var segMeta = tsection.CreateNewMeta(false, pos, -1, SectionSegmentationMode.SegmentationIsNotAllowed, SectionSplitJoinMode.SplitJoinIsNotAllowed);
                            segMeta.PartLabels.Add(globalLabelId);

                            // The external preview id has the form
                            // "rentaZoSubtitlePlugin|start|end". Every label from one frame shares
                            // the frame's times.
                            string externalId = string.Join("|", "rentaZoSubtitlePlugin", ExternalPreviewInfoHelper.GetTimeInInvariantCulture(match.Groups["start"].Value), ExternalPreviewInfoHelper.GetTimeInInvariantCulture(match.Groups["end"].Value));
                            externalPreview.AddExternalPreviewId(globalLabelId, externalId);

                            // In InlineTagsAndBreakSegment mode all segments of a frame share one
                            // label, so the id moves on only after the frame's last end point. In
                            // the other modes every end point gets its own label.
                            if (!(config.NewlineHandlingMode == NewlineHandlingMode.InlineTagsAndBreakSegment && i != endPoints.Count - 1))
                            {
                                globalLabelId++;
                            }
                        }
                        tsection.SourceSegEndPoints.AddRange(endPoints);

                        // Distinct removes the repeated id that break-segment mode produces, so
                        // each label gets one span in the preview.
                        writePreview(prvWriter, timestamp, labelIds.Distinct().ToList());
                    }
                    else { writeSkeleton(skeletWriter, counter, timestamp, rawSubtitle, s == matchedSubtitles.Count - 1); }
                }
                prvWriter.WriteLine("</body></html>");
            }

            //zip extra information as well
            var toZip = new[] { sklPath, sklExtraInfoPath };
            // The archive is named by swapping the skeleton's extension for .zip. Each source file
            // is deleted afterwards, and only if it exists.
            ZipIOHelper.CompressFiles(toZip, Path.ChangeExtension(sklPath, ".zip"), null, true);
            foreach (var file in toZip)
            {
                if (FileSystem.File.Exists(file))
                {
                    IOHelper.DeleteFileRetry(file);
                }
            }
            
            //create ITag preview
            TagDefinitionElement fontITagapperance = new TagDefinitionElement("font", TagDefinitionElement.RequiredType.Optional,
                        new List<TagDefinitionAttribute>()
                        {
                            new TagDefinitionAttribute("color", false, true, false, true)
                        });
            
            // The preview table is saved only when at least one inline tag was registered while
            // the sections were built.
            if(itprevs.Count != 0)
            {
                createITagPreview(pbio, itprevs);
            }

            previewState = PreviewState.Ok;

            ParagraphBasedImportResult result = new ParagraphBasedImportResult
            {
                Sections = sections,
                ConfigAfterImport = configAfterImport,
                // Bold, italic and underline are character formatting; the font tag's color shows in the preview.
                TagDefinition = new TagDefinition(new List<TagDefinitionElement>() { fontITagapperance }, supportsBasicFormatting: true,
                    supportsSuperSubScript: false, supportsXmlCommands: false, showITagsInPreview: true,
                    outputEncodingId: config.OutputEncoding),
                PreviewCreationError = null,
                PreviewSucceeded = previewState,
                ExternalPreviewInfo = externalPreview
            };
            return result;
        }

        /// <summary>
        /// Records whether the source file starts with a BOM, so that export can repeat that choice
        /// when WriteBom is SameAsImport.
        /// </summary>
        private void writeSkeletonExtraInformation(ParagraphBasedImportOptions pbio)
        {
            bool hasBom = checkBom(pbio.FilePath);
            string sklExtraInfoPath = Path.Combine(pbio.SkeletonStorageDir, sklExtraInfoFileName);
            using (var fss = FileSystem.File.Create(sklExtraInfoPath))
            {
                using (XmlTextWriter writer = new XmlTextWriter(fss, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartElement(Tag_SRTExtraInformation);
                    writer.WriteAttributeString(Att_HasBom, hasBom.ToString());
                    writer.WriteFullEndElement();
                }
            }
        }

        /// <summary>
        /// A missing file, a missing or empty attribute, or a value that bool.TryParse rejects all
        /// leave hasBom false.
        /// </summary>
        private void readSkeletonExtraInformation(string sklExtraInfoPath, out bool hasBom)
        {
            hasBom = false;
            if (!FileSystem.File.Exists(sklExtraInfoPath))
            {
                return;
            }
            
            using (var fss = FileSystem.File.OpenRead(sklExtraInfoPath))
            {
                using (XmlTextReader reader = new XmlTextReader(new StreamReader(fss, Encoding.UTF8)))
                {
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    if (reader.ReadToFollowing(Tag_SRTExtraInformation))
                    {
                        if (reader.MoveToAttribute(Att_HasBom) && reader.Value != string.Empty)
                        {
                            if (!bool.TryParse(reader.Value, out hasBom))
                            {
                                hasBom = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when DetermineEncodingByBOM recognises a BOM and returns an encoding name
        /// for it. The stream is opened separately and closed on each call.
        /// </summary>
        private bool checkBom(string path)
        {
            using (var fs = FileSystem.File.OpenRead(path))
            {
                return RentaZoXmlReader.DetermineEncodingByBOM(fs) != null;
            }
        }

        /// <summary>
        /// Chooses how structural tags and regex segmentation work together. InlineTags with
        /// DoNotSegment gives SegmentIsSplitAtStructuralTags, and InlineTags with segmentation
        /// gives Normal. Any other newline mode gives StructuralTagsActAsSegmentEngine with
        /// DoNotSegment, and UseSourceOnlySegEndPoints otherwise.
        /// </summary>
        private TranslatableSection createTranslatableSection(SectionText source, NewlineHandlingMode newlineHandling, RegexBasedSegmentationMode regexBasedSegmentation)
        {
            SectionSegmentationMode structureSegmentationMode;
            if (newlineHandling == NewlineHandlingMode.InlineTags)
            {
                if (regexBasedSegmentation == RegexBasedSegmentationMode.DoNotSegment)
                {
                    structureSegmentationMode = SectionSegmentationMode.SegmentIsSplitAtStructuralTags;
                }
                else
                {
                    structureSegmentationMode = SectionSegmentationMode.Normal;
                }
            }
            else
            {
                if (regexBasedSegmentation == RegexBasedSegmentationMode.DoNotSegment)
                {
                    structureSegmentationMode = SectionSegmentationMode.StructuralTagsActAsSegmentEngine;
                }
                else
                {
                    structureSegmentationMode = SectionSegmentationMode.UseSourceOnlySegEndPoints;
                }
            }

            TranslatableSection tsect = new TranslatableSection(source, null, structureSegmentationMode, SectionSplitJoinMode.SplitJoinIsAllowed, trimSpaces: true);
            return tsect;
        }

        /// <summary>
        /// Writes a frame as counter, timestamp and text, followed by a blank separator line. The
        /// last frame gets neither a final newline nor the separator, so the file's ending is kept,
        /// and export writes the same shape.
        /// </summary>
        private void writeSkeleton(StreamWriter skeletWriter, string counter, string timestamp, string subText, bool isLastSection)
        {
            skeletWriter.WriteLine(counter);
            skeletWriter.WriteLine(timestamp);
            if (!isLastSection) { skeletWriter.WriteLine(subText); }
            else { skeletWriter.Write(subText); }
            if (!isLastSection) { skeletWriter.WriteLine(); }
        }

        /// <summary>
        /// Writes one paragraph per frame, for example &lt;p&gt;00:00:01,000 --&amp;gt;
        /// 00:00:02,000&lt;br/&gt;&lt;span data-labIdx="0"&gt;LAB0&lt;/span&gt;&lt;br/&gt;&lt;span
        /// data-labIdx="1"&gt;LAB1&lt;/span&gt;&lt;/p&gt;. The timestamp is HTML-encoded, and the
        /// spans are separated by &lt;br/&gt;.
        /// </summary>
        private void writePreview(StreamWriter prvWriter, string timestamp, List<int> ids)
        {
            prvWriter.Write("<p>");
            prvWriter.Write(System.Net.WebUtility.HtmlEncode(timestamp));
            prvWriter.Write("<br/>");

            for (int i = 0; i < ids.Count; i++)
            {
                int labelId = ids[i];
                prvWriter.Write("<span data-labIdx=\"" + labelId + "\">");
                prvWriter.Write("LAB" + labelId);
                prvWriter.Write("</span>");
                if (i < ids.Count - 1) { prvWriter.Write("<br/>"); }
            }

            prvWriter.Write("</p>");
        }

        /// <summary>
        /// Returns the encoding named by the BOM. When no name comes back, it lets a StreamReader,
        /// defaulting to UTF-8, detect the encoding on its first read, and maps the result through
        /// EncodingHelper.
        /// </summary>
        private Encoding determineEncoding(string filepath)
        {
            string encodingStr;
            using (var fs = FileSystem.File.OpenRead(filepath))
            {
                encodingStr = RentaZoXmlReader.DetermineEncodingByBOM(fs);
            }
            if (encodingStr != null)
            {
                return Encoding.GetEncoding(encodingStr);
            }
            else
            {
                using (var fs = FileSystem.File.OpenRead(filepath))
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8, true))
                {
                    sr.Read();
                    Encoding enc = sr.CurrentEncoding;
                    return EncodingHelper.GetEncoding(enc);
                }                   
            }
        }

        /// <summary>
        /// Preview tag entries keyed by the string form of globalItagCount. addITagForPreview fills
        /// it during import, and createITagPreview saves it as the transformation table in the
        /// preview folder.
        /// </summary>
        private Dictionary<string, ExITagPreviewInfo> itprevs = new Dictionary<string, ExITagPreviewInfo>();
        private void createITagPreview(ParagraphBasedImportOptions pbio, Dictionary<string, ExITagPreviewInfo> itpis)
        {
            var creator = new ITagPreviewInformationCreator(itpis);
            creator.SaveITagTransformationTable(pbio.PreviewStorageDir);
        }

        /// <summary>
        /// Copies a SectionTag into an ExITag (Open, Close, or OpenClose for Empty) along with its
        /// attributes. It then gives the tag preview HTML and registers it under the next id. The
        /// entry is registered hidden in the import preview.
        /// </summary>
        private void addITagForPreview(SectionTag sectionTag)
        {
            ExSegment seg = new ExSegment();

            ExITagType exType = ExITagType.Close;
            switch (sectionTag.TagType)
            {
                case SectionTag.Types.Open:
                    exType = ExITagType.Open;
                    break;
                case SectionTag.Types.Close:
                    exType = ExITagType.Close;
                    break;
                case SectionTag.Types.Empty:
                    exType = ExITagType.OpenClose;
                    break;
            }

            ExITag et = new ExITag(exType, 0);
            et.Name = sectionTag.Name;
            List<ExAttr> exAttrs = new List<ExAttr>();
            foreach (var attr in sectionTag.Attributes)
            {
                ExAttr exAttr = new ExAttr();
                exAttr.TextHolderSegment = -1;
                exAttr.Name = attr.Name;
                exAttr.Value = attr.Value;
                exAttrs.Add(exAttr);
            }
            et.Attributes = exAttrs.ToArray();

            ExITag exItag = et;
            const bool showOnImportPreviewInThisCase = false;
            var itpi = new ExITagPreviewInfo(exItag, showOnImportPreviewInThisCase, ++globalItagCount);
            // "mq:ch" becomes &emsp; for a tab and <br/> for any other value, which covers both
            // newline forms. A font begin tag shows its HTML-encoded color, and a font end tag
            // shows </font>. Other names get no HTMLValue.
            switch (et.Name)
            {
                
                case "mq:ch":
                    string val = exAttrs[0].Value;
                    if (val == "\t") {
                        itpi.HTMLValue = "&emsp;";
                    }
                    else { itpi.HTMLValue = "<br/>"; }
                    break;

                case "font":
                    if (et.Type == ExITagType.Open)
                    {
                        // A font begin tag without a color attribute has an empty list here.
                        if (exAttrs.Count > 0) { itpi.HTMLValue = "<font color=\"" + System.Net.WebUtility.HtmlEncode(exAttrs[0].Value) + "\">"; }
                        else { itpi.HTMLValue = "<font>"; }
                    }
                    else { itpi.HTMLValue = "</font>"; }
                    break;
            }

            itprevs.Add(globalItagCount.ToString(), itpi);

            seg.resetText(seg.Text + itpi.StartDelimiter);
            exItag.pos = seg.Text.Length;
            seg.AddTag(exItag);
            seg.resetText(seg.Text + itpi.EndDelimiter);
        }

        /// <summary>
        /// Walks the tag matches in order and appends the plain text before each one, using the
        /// bold, italic and underline state from formatStack. For "&lt;i&gt;Hi&lt;/i&gt; &lt;font
        /// color=\"red\"&gt;x", "Hi" is italic and " " is plain. Then comes a font begin ITag with
        /// color red, then "x", and then a font end tag is added because none was found.
        /// </summary>
        private SectionText createFormattedSection(string rawSubtitle)
        {
            SectionText des = new SectionText();
            List<string> formatStack = new List<string>();

            int lastIndex = 0;
            // Matches <b>, <i>, <u> and <font>, and their closing forms. The lookbehind allows a
            // color attribute only after "font", and the quotes around it are optional. Group 1 is
            // the tag name with any slash, and group 2 is the color.
            MatchCollection mcs = Regex.Matches(rawSubtitle, @"<(\/?(?:b|i|u|font))(?:(?<=font) color=""?(.+?)""?)?>", RegexOptions.Singleline);
            foreach (Match m in mcs)
            {
                int index = m.Index;
                string segment = rawSubtitle.Substring(lastIndex, index - lastIndex);
                if (!string.IsNullOrEmpty(segment))
                {
                    des.AppendString(segment, formatStack.Contains("b"), formatStack.Contains("i"), formatStack.Contains("u"), false, false);
                }

                string format = m.Groups[1].Value;
                bool closingTag = format.StartsWith("/");
                if (closingTag) { format = format.Substring(1); }

                SectionTag st = null;
                if (format == "font")
                {
                    if (!closingTag)
                    {
                        st = new SectionTag(SectionTag.Types.Open, "font");
                        if (m.Groups[2].Success)
                        {
                            string clrValue = m.Groups[2].Value;
                            st.Attributes.Add(new SectionAttribute("color", clrValue));
                        }
                    }
                    else
                    {
                        st = new SectionTag(SectionTag.Types.Close, "font");
                    }
                }

                // List.Remove drops only the first matching entry and does nothing when there is
                // none, so a closing tag with no opener has no effect. Nested repeats such as
                // <b><b> need two closings.
                if (closingTag) { formatStack.Remove(format); }
                else { formatStack.Add(format); }

                // Only font produces an inline tag. b, i and u only switch the flags on the
                // characters that follow.
                if (st != null) { des.AppendITag(st, formatStack.Contains("b"), formatStack.Contains("i"), formatStack.Contains("u"), false, false); addITagForPreview(st); }

                lastIndex = m.Index + m.Length;
            }

            if (lastIndex < rawSubtitle.Length)
            {
                des.AppendString(rawSubtitle.Substring(lastIndex), formatStack.Contains("b"), formatStack.Contains("i"), formatStack.Contains("u"), false, false);
            }

            // An unclosed font gets an end tag at the end of the frame, so every font begin ITag
            // is paired. Unclosed b, i or u simply stop at the end of the frame.
            if (formatStack.Contains("font"))
            {
                SectionTag st = new SectionTag(SectionTag.Types.Close, "font");
                des.AppendITag(st, formatStack.Contains("b"), formatStack.Contains("i"), formatStack.Contains("u"), false, false);
                addITagForPreview(st);

                formatStack.Remove("font");
            }

            return des;
        }

        /// <summary>
        /// Turns tabs into empty "mq:ch" tags and handles newlines according to the mode. It
        /// returns segment end points that always end with the text length. A text with no
        /// newlines, or InlineTags mode, therefore gives a single end point.
        /// </summary>
        private void convertWS(SectionText cs, NewlineHandlingMode newlineHandling, out List<int> endPoints)
        {
            endPoints = new List<int>();
            for (int i = 0; i < cs.Length; i++)
            {
                SectionChar c = cs.Chars[i];
                char? chr = c.Char;
                if (chr != null)
                {
                    switch (chr)
                    {
                        case '\t':
                            SectionAttribute sa = new SectionAttribute("val", "\t");
                            SectionTag st = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                            st.Attributes.Add(sa);
                            cs.Chars[i].ITag = st; addITagForPreview(st);
                            break;

                        case '\n':
                        case '\r':
                            char ch = chr.Value;
                            // A '\r' must be followed by '\n' or the import fails with
                            // ApplicationException. The '\n' is removed, so one character stands
                            // for the pair and the loop goes on right after it.
                            if (ch == '\r') //remove '\n' from '\r\n'
                            {
                                if (i + 1 == cs.Length || !cs.Chars[i + 1].Char.HasValue || cs.Chars[i + 1].Char.Value != '\n')
                                {
                                    throw new ApplicationException("Standalone \\r found in collected content; should be followed by \\n");
                                }
                                cs.Chars.RemoveAt(i + 1);
                            }
                            string txt = ch == '\n' ? "\n" : "\r\n";
                            // Both inline modes store the newline text in the tag's val attribute.
                            // Break-segment mode also ends a segment just after the tag. Otherwise
                            // the character becomes a structural tag, and the segment ends just
                            // before it.
                            if (newlineHandling == NewlineHandlingMode.InlineTags || newlineHandling == NewlineHandlingMode.InlineTagsAndBreakSegment)
                            {
                                SectionAttribute rsa = new SectionAttribute("val", txt);
                                SectionTag rst = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                                rst.Attributes.Add(rsa);
                                cs.Chars[i].ITag = rst;
                                addITagForPreview(rst);

                                if (newlineHandling == NewlineHandlingMode.InlineTagsAndBreakSegment)
                                {
                                    endPoints.Add(i + 1);
                                }
                            }
                            else
                            {
                                cs.Chars[i].IsStructuralTag = true;
                                endPoints.Add(i);
                            }
                            break;
                    }
                }
            }

            endPoints.Add(cs.Length);
        }
        #region Export
        /// <summary>
        /// Rebuilds the SRT file from the zipped skeleton and the translated sections. The sections
        /// must be in the same order as the text frames at import, because the n-th frame with a
        /// placeholder takes sections[n].
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            exportConfig = config as SRTConverterConfiguration;
            if (exportConfig == null) { throw new ArgumentException("Wrong configuration"); }

            progressListener = docExportInfo.ProgressListener;
            string sklPath = Path.Combine(docExportInfo.SkeletonStorageDir, Path.GetFileNameWithoutExtension(sklFileName) + ".zip");
            using (TempPathHelper.GetTempFolderForScope(out string unzippedDir))
            {
                ZipIOHelper.ExtractFile(sklPath, unzippedDir);

                string mrdPath = Path.Combine(unzippedDir, sklFileName);
                string exiPath = Path.Combine(unzippedDir, sklExtraInfoFileName);
                Encoding mrdEncoding = Encoding.GetEncoding(exportConfig.InputEncoding);
                string content = FileSystem.File.ReadAllText(mrdPath, mrdEncoding);
                // Splits at a blank line followed by a digit or the end of the text, which gives
                // back the frames writeSkeleton wrote. Empty pieces are dropped.
                List<string> parts = Regex.Split(content, @"(?:\r?\n){2}(?=\d|$)").Where(s => !string.IsNullOrEmpty(s)).ToList();

                readSkeletonExtraInformation(exiPath, out bool hasBom);
                Encoding exportEncoding = setExportEncoding(exportConfig, hasBom);

                rowsWithLengthOverLimit = new List<int>();
                using (var fs = FileSystem.File.Create(docExportInfo.TargetPath))
                using (StreamWriter exportWriter = new StreamWriter(fs, exportEncoding))
                {
                    // rowCounter is the 1-based row number over the whole file, and each text
                    // frame advances it by its number of target end points.
                    int sectionIdx = 0;
                    int rowCounter = 1;

                    for (int boundaryCounter = 0; boundaryCounter < parts.Count; boundaryCounter++)
                    {
                        string part = parts[boundaryCounter];
                        if (part.Contains("labelId["))
                        {
                            exportFrameWithText(exportWriter, sections, part, sectionIdx++, ref rowCounter, isLastSection: boundaryCounter == parts.Count - 1);
                        }
                        else
                        {
                            exportEmptyFrame(exportWriter, part, isLastSection: boundaryCounter == parts.Count - 1);
                        }
                    }
                }
            }

            // Up to 50 row numbers are listed. With 70 rows over the limit, the first 50 are
            // joined and the count of the other 20 goes into the long message.
            if (rowsWithLengthOverLimit.Any())
            {
                int limit = 50;
                var rowsStr = string.Join(", ", rowsWithLengthOverLimit.Take(limit));
                if (rowsWithLengthOverLimit.Count > limit)
                {
                    progressListener?.LogWarningLocalized(ExceptionMessageSources.UndefinedSource, "SRTConverter.RowsWithLengthOverLimit.Long", exportConfig.LineLengthLimit, rowsStr, rowsWithLengthOverLimit.Count - 50);
                }
                else
                {
                    progressListener?.LogWarningLocalized(ExceptionMessageSources.UndefinedSource, "SRTConverter.RowsWithLengthOverLimit.Short", exportConfig.LineLengthLimit, rowsStr);
                }
            }
        }

        /// <summary>
        /// Takes the output code page and, for the Unicode encodings, rebuilds it with the chosen
        /// BOM setting. Write forces a BOM, DoNotWrite suppresses it, and SameAsImport copies the
        /// BOM note from import. Any other mode leaves writeBom false.
        /// </summary>
        private Encoding setExportEncoding(SRTConverterConfiguration config, bool inputHasBom)
        {
            Encoding exportEncoding = Encoding.GetEncoding(config.OutputEncoding);
            bool writeBom = false;
            switch(config.WriteBom)
            {
                case WriteBomMode.Write:
                    writeBom = true;
                    break;
                case WriteBomMode.DoNotWrite:
                    writeBom = false;
                    break;
                case WriteBomMode.SameAsImport:
                    writeBom = inputHasBom;
                    break;
            }

            // Only these BodyNames are rebuilt. For example, code page 65001 reports "utf-8" and
            // becomes UTF8Encoding(writeBom). Every other encoding is returned from
            // Encoding.GetEncoding unchanged, so the WriteBom setting does not reach it here.
            switch (exportEncoding.BodyName)
            {
                case "utf-8":
                    exportEncoding = new UTF8Encoding(writeBom);
                    break;

                case "utf-32":
                    exportEncoding = new UTF32Encoding(bigEndian: false, writeBom);
                    break;

                case "utf-32BE":
                    exportEncoding = new UTF32Encoding(bigEndian: true, writeBom);
                    break;

                case "utf-16":
                    exportEncoding = new UnicodeEncoding(bigEndian: false, byteOrderMark: writeBom);
                    break;

                case "unicodeFFFE":
                    exportEncoding = new UnicodeEncoding(bigEndian: true, byteOrderMark: writeBom);
                    break;
            }
            return exportEncoding;
        }

        /// <summary>
        /// Copies a frame without text straight from the skeleton and adds the blank separator
        /// unless it is the last frame.
        /// </summary>
        private void exportEmptyFrame(StreamWriter exportWriter, string mrdSection, bool isLastSection)
        {
            exportWriter.WriteLine(mrdSection);
            if (!isLastSection)
            {
                exportWriter.WriteLine();
            }
        }

        /// <summary>
        /// Keeps the skeleton's counter and timestamp lines and writes the rendered target where
        /// the placeholder was. It then splits the plain target text into rows to find rows over
        /// the length limit. The frame must have at least two non-empty lines.
        /// </summary>
        private void exportFrameWithText(StreamWriter exportWriter, List<TranslatableSection> sections, string mrdSection, int id, ref int rowId, bool isLastSection)
        {
            var lines = Regex.Split(mrdSection, @"(?:\r?\n)").Where(s => !string.IsNullOrEmpty(s)).ToArray();
            string firstLine = lines[0];
            exportWriter.WriteLine(firstLine);
            string secondLine = lines[1];
            exportWriter.WriteLine(secondLine);

            TranslatableSection section = sections[id];
            string translation = getStringFromSectionText(section.Target);
            if (!isLastSection)
            {
                exportWriter.WriteLine(translation);
            }
            else
            {
                exportWriter.Write(translation);
            }

            // Builds plain text with no markup for length checks. Newline "mq:ch" tags and
            // structural characters count as line breaks, and other tags add nothing.
            var chars = section.Target.Chars;
            string content = string.Empty;
            for (int i = 0; i < chars.Count; i++)
            {
                SectionChar sc = chars[i];
                bool newline = sc.ITag?.Name == "mq:ch" && (sc.ITag.Attributes[0].Value == "\r\n" || sc.ITag.Attributes[0].Value == "\n");
                if (sc.Char.HasValue)
                {
                    content += sc.Char.ToString();
                }
                else if (newline || sc.IsStructuralTag)
                {
                    content += Environment.NewLine;
                }
            }
            // A row's number is rowId plus the count of target end points at or before the row's
            // starting offset. With rowId 1 and end points [6, 12], a row starting at offset 0 is
            // row 1 and a row starting at offset 6 is row 2. rowId then moves on by 2.
            var contentAsRows = Regex.Split(content, @"(?:\r?\n)");
            int lineIndex = 0;
            foreach (var line in contentAsRows)
            {
                int tags = section.TargetSegEndPoints.Where(p => p <= lineIndex).Count();
                int currId = rowId + tags;

                if (line.Length > exportConfig.LineLengthLimit && !rowsWithLengthOverLimit.Contains(currId))
                {
                    rowsWithLengthOverLimit.Add(currId);
                }

                lineIndex += (line.Length + 1); // + 1 for the newline char which removed in Regex.Split
            }

            if (!isLastSection)
            {
                exportWriter.WriteLine();
            }
            rowId += section.TargetSegEndPoints.Count;
        }
            
        /// <summary>
        /// Turns the formatting flags and font ITags back into SRT markup, character by character,
        /// and keeps the open tags properly nested on tagStack. Newline and tab "mq:ch" tags become
        /// their stored text, structural characters become Environment.NewLine, and any tags still
        /// open are closed at the end.
        /// </summary>
        private string getStringFromSectionText(SectionText section)
        {
            StringBuilder export = new StringBuilder();
            Stack<string> tagStack = new Stack<string>();

            string fontColor = string.Empty;
            for (int i = 0; i < section.Length; i++)
            {
                var current = section.Chars[i];

                HashSet<string> tagsToStart = new HashSet<string>();
                HashSet<string> tagsToEnd = new HashSet<string>();

                // A tag needs starting when the character has the flag but the stack does not, and
                // it needs ending in the opposite case. A font tag is started or ended only by a
                // font ITag whose type disagrees with the stack, and an open tag takes its color
                // from its first attribute.
                if (tagStack.Contains("b") != current.FmtBold) { (current.FmtBold ? tagsToStart : tagsToEnd).Add("b"); }
                if (tagStack.Contains("i") != current.FmtItalic) { (current.FmtItalic ? tagsToStart : tagsToEnd).Add("i"); }
                if (tagStack.Contains("u") != current.FmtUnderline) { (current.FmtUnderline ? tagsToStart : tagsToEnd).Add("u"); }
                if (current.ITag?.Name == "font" && (current.ITag.TagType == SectionTag.Types.Open) != tagStack.Contains("font"))
                {
                    if (current.ITag.TagType == SectionTag.Types.Open) 
                    {
                        tagsToStart.Add("font");
                        fontColor = current.ITag.Attributes[0].Value;
                    }else
                    {
                        tagsToEnd.Add("font");
                        fontColor = string.Empty;
                    }

                    
                }

                //close unneeded tags
                Stack<string> temp = new Stack<string>(); //because we can't pop only by value, we need another stack
                // Pops until every tag to end has been popped, closing each one, even those still
                // needed. The still-needed ones are reopened afterwards in their old order. With
                // stack b then i, and b ending, the output is "</i></b><i>".
                while(tagsToEnd.Count > 0)
                {
                    string toEnd = tagStack.Pop();
                    if (!tagsToEnd.Remove(toEnd)) { temp.Push(toEnd); }

                    export.Append("</" + toEnd + ">");
                }
                //open new tags
                foreach (string toStart in temp)
                {
                    tagStack.Push(toStart); //reverse order of ending tags

                    if (toStart != "font") { export.Append("<" + toStart + ">"); }
                    else { export.Append("<" + toStart + " color=\"" + fontColor + "\">"); }
                }

                //open tags what we need for next character
                //1. collect the remains
                var remainingChars = section.Chars.Skip(i + 1).ToList();
                //2. order by remains (if the remaining chars don't have any of the string, the order will be crud)
                var orderedTagList = tagsToStart.OrderByDescending(t =>
                {
                    var res = remainingChars.FirstOrDefault(r =>
                    {
                        switch (t)
                        {
                            case "b": return !r.FmtBold;
                            case "i": return !r.FmtItalic;
                            case "u": return !r.FmtUnderline;
                            case "font": return r.ITag?.Name == "font" && r.ITag.TagType == SectionTag.Types.Close;
                            default: throw new ApplicationException("Unexpected case.");
                        }
                    });
                    return res != null ? remainingChars.IndexOf(res) : section.Chars.Count;
                });
                //3. open tags as the order
                foreach (string toStart in orderedTagList)
                {
                    tagStack.Push(toStart);

                    if (toStart != "font") { export.Append("<" + toStart + ">"); }
                    else { export.Append("<" + toStart + " color=\"" + fontColor + "\">"); }
                }


                if (current.Char.HasValue)
                {
                    export.Append(current.Char);
                }
                else if (current.ITag != null)
                {
                    SectionTag etag = current.ITag;
                    switch (etag.Name)
                    {
                        case "mq:ch":
                            export.Append(unescapeTag(etag.Attributes[0].Value));
                            break;
                    }
                }
                else if (current.IsStructuralTag)
                {
                    export.Append(Environment.NewLine);
                }
            }

            while (tagStack.Count > 0)
            {
                string format = tagStack.Pop();
                export.Append("</" + format + ">");
            }

            return export.ToString();
        }
            
        
        /// <summary>
        /// Decodes each '%' followed by two hex digits into one character, so "%09" becomes a tab,
        /// and copies other characters as they are. The val texts set at import contain no '%' and
        /// pass through unchanged. A '%' with fewer than two characters after it makes Substring
        /// throw.
        /// </summary>
        private string unescapeTag(string value)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != '%')
                {
                    sb.Append(value[i]); 
                }
                else
                {
                    string hex = value.Substring(i + 1, 2);
                    sb.Append((char)int.Parse(hex, System.Globalization.NumberStyles.HexNumber)); 
                    i += 2;
                }
            }
            return sb.ToString();
        }
        #endregion

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            // The default configuration limits rows to 31 characters for the over-limit warnings.
            return new SRTConverterConfiguration() { LineLengthLimit = 31 };
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is SRTConverterConfiguration;
        }

        public override string ToString()
        {
            return "SRT Filter";
        }
    }
}
