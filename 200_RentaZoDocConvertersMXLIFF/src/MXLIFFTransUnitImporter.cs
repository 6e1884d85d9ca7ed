/*
 * Converts one MXLIFF trans-unit element into a translatable section while copying the unit to two
 * XML writers and feeding a preview. The static entry point builds a per-unit importer from the
 * processing options. The importer reads the unit's attributes, writes the opening tag, and loads
 * the whole unit into an XmlDocument; a raw copy with two namespace declarations removed goes to
 * the second writer. A pre-pass records whether a target and an alt-trans are present and gathers
 * mark metadata. Each source and target text is then scanned into SectionText with inline tags for
 * tabs, line breaks, join markers, numbered marks and formatting runs, while targets in the output
 * are replaced by label placeholders. Finally the attributes set the section's lock, inserted
 * match, comment and translation state, and the advanced label counters are returned to the
 * caller.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MXLIFF
{
    /// <summary>
    /// Holds the state for one trans-unit: attribute values read at the start, mark metadata
    /// gathered from the unit, and label counters that advance while text is parsed. The per-unit
    /// dictionaries and attribute values start fresh for every instance.
    /// </summary>
    public class MXLIFFTransUnitImporter
    {
        /// <summary>
        /// Text written between consecutive label placeholders of a structural target; it is the
        /// same join marker the text scanner recognises as {j}.
        /// </summary>
        private const string joinSign = "{j}";
        private readonly XmlTextReader xmlReader;
        /// <summary>
        /// Receives the rewritten unit: sources and other children are copied, and targets are
        /// replaced by label placeholders.
        /// </summary>
        private readonly XmlTextWriter writer;
        /// <summary>
        /// Receives a raw copy of each whole unit text, followed by a newline.
        /// </summary>
        private readonly XmlTextWriter tuWriter;
        private readonly MXLIFFConfiguration configuration;
        private readonly PreviewCreator previewCreator;
        /// <summary>
        /// Suffix of every mark metadata key: a mark with id 3 is looked up as 3_ plus this number
        /// in all four dictionaries.
        /// </summary>
        private readonly int markNumber;
        /// <summary>
        /// True when join markers split the unit into separately labelled parts; it decides how
        /// preview spans, {j} markers and target placeholders are produced.
        /// </summary>
        private readonly bool isStructural;
        /// <summary>
        /// Supplied by the caller; these map a mark key to the value passed to the preview for the
        /// mark's opening or closing tag, and a missing key means no preview info for that tag.
        /// </summary>
        private readonly Dictionary<string, string> markOpenMetadata;
        private readonly Dictionary<string, string> markCloseMetadata;
        /// <summary>
        /// Filled by the pre-pass, from tunit-metadata for the source side and from
        /// tunit-target-metadata for the target side; each key is the mark id plus the mark number,
        /// and each value is the mark's content text.
        /// </summary>
        private readonly Dictionary<string, string> markTunitMetadata = new Dictionary<string, string>();
        private readonly Dictionary<string, string> markTunitTargetMetadata = new Dictionary<string, string>();
        private bool isLocked;
        /// <summary>
        /// -1 means the unit had no score attribute, which suppresses the inserted match; otherwise
        /// this holds the score as a whole percentage.
        /// </summary>
        private int score = -1;
        private string transOrigin = String.Empty;
        /// <summary>
        /// Stays 0 when the attribute is absent, which lets trans-origin decide the translation
        /// state.
        /// </summary>
        private int confirmed;
        /// <summary>
        /// labelNumber and partLabel continue from the caller's values and are handed back in the
        /// result after sources and {j} markers have advanced them.
        /// </summary>
        private int labelNumber;
        private int groupId;
        private int partLabel;
        private int level;

        public static TransUnitProcessingResult HandleTransUnitTag(TransUnitProcessingOptions tupo)
        {
            var transUnitImporter = new MXLIFFTransUnitImporter(tupo);
            return transUnitImporter.HandleTransUnitTag(tupo.MaxLength, tupo.KeyNote);
        }

        private MXLIFFTransUnitImporter(TransUnitProcessingOptions tupo)
        {
            xmlReader = tupo.XmlReader;
            writer = tupo.Writer;
            tuWriter = tupo.TuWriter;
            previewCreator = tupo.PreviewCreator;
            configuration = tupo.Configuration;
            markNumber = tupo.MarkNumber;
            markOpenMetadata = tupo.MarkOpenMetadata;
            markCloseMetadata = tupo.MarkCloseMetadata;
            isStructural = configuration.JoinTagOption == JoinTagOptions.Structural;
            labelNumber = tupo.LabelNumber;
            groupId = tupo.GroupId;
            partLabel = tupo.PartLabel;
            level = tupo.Level;
        }

        private TransUnitProcessingResult HandleTransUnitTag(int maxLength, string keyNote)
        {
            // Captured before ReadOuterXml moves the reader past the unit, after which
            // IsEmptyElement would describe a different node.
            var isEmptyElement = xmlReader.IsEmptyElement;
            // Must run while the reader is still on the start tag; it returns the reader to the
            // element so the next two calls see the trans-unit itself.
            ProcessTheTransUnitAttributes();
            // Writes only the opening of the trans-unit; the children are written one by one
            // below, and the closing tag at the end.
            MXLIFFConverterHelper.WriteOpenElement(xmlReader, writer, true, null);
            // Consumes the whole unit from the reader; everything after this works on the
            // in-memory copy.
            string tuText = xmlReader.ReadOuterXml();
            SectionText source = new SectionText();
            SectionText target = new SectionText();
            var doc = new XmlDocument();
            // Whitespace nodes between children are kept, so they are copied back to the output
            // unchanged.
            doc.PreserveWhitespace = true;
            doc.LoadXml(tuText);
            var childNodes = doc.FirstChild.ChildNodes;
            // Sends the raw unit text to the second writer; the loaded document itself is left as
            // it is.
            RemoveAlreadyDefinedNamespacesInTransUnitTag(doc, tuText);
            if (!isStructural)
            {
                // Non-structural mode writes one preview span for the whole unit, tagged with the
                // current label number.
                previewCreator.WriteReplaceableSpan(labelNumber, groupId);
            }
            bool hasTarget, hasAltTrans;
            // Must run before the loop: a source needs to know whether a target exists, and mark
            // tags in the text need metadata that may sit anywhere in the unit.
            PreProcessTransUnit(childNodes, out hasTarget, out hasAltTrans);
            List<int> partLabels = new List<int>();
            foreach (XmlNode child in childNodes)
            {
                if (child is XmlElement)
                {
                    XmlElement e = child as XmlElement;
                    switch (e.LocalName)
                    {
                        case "source":
                            // Records the part label this source starts; in structural mode each
                            // {j} marker adds another one while the text is scanned.
                            partLabels.Add(partLabel);
                            // In structural mode each source opens its own preview span; in other
                            // modes a single span was written for the whole unit.
                            if (isStructural)
                            {
                                previewCreator.WriteReplaceableSpan(labelNumber, groupId);
                            }
                            ProcessTranslatableTexts(source, e.InnerText, partLabels, true);
                            // Worked example: with partLabel 5 and source text a{j}b in structural
                            // mode, the labels are 5 and 6, and partLabel ends at 7 for the next
                            // source or unit.
                            partLabel++;
                            // The source element is copied unchanged; only its parsed text goes
                            // into the section.
                            e.WriteTo(writer);
                            // Without a target element, a placeholder target is written right
                            // after each source, built from the labels gathered so far.
                            if (!hasTarget)
                            {
                                 writer.WriteString(Environment.NewLine);
                                 CreateTargetElementWithPlaceholder(partLabels);
                            }
                            break;
                        case "target":
                            // Target text is parsed with the labels gathered so far but adds none.
                            // The original target element is not written; the placeholder takes
                            // its place, so existing target text reaches only the section.
                            ProcessTranslatableTexts(target, e.InnerText, partLabels, false);
                            CreateTargetElementWithPlaceholder(partLabels);
                            continue;
                        default:
                            // Metadata, alt-trans and any other element are copied as they are.
                            e.WriteTo(writer);
                            continue;
                    }
                }
                else
                {
                    // Whitespace, comments and other non-element nodes are copied so the output
                    // layout follows the input.
                    child.WriteTo(writer);
                }
            }
            if (!isEmptyElement)
            {
                writer.WriteEndElement();
            }
            // Built after all children are processed, so the section sees the full source and
            // target text and every label.
            var section = CreateSection(source, target, partLabels, maxLength, keyNote, hasAltTrans);
            // The advanced counters go back to the caller so that numbering continues with the
            // next unit.
            return new TransUnitProcessingResult(labelNumber, partLabel, section);
        }

        /// <summary>
        /// Removes the m-prefix declaration and the default-namespace declaration, each in the
        /// exact form of a leading space, xmlns, and the URI in double quotes, wherever they occur
        /// in the text. The remainder is then written raw, followed by a newline. If the m prefix
        /// does not resolve, GetNamespaceOfPrefix returns an empty string, so the text searched for
        /// is xmlns:m with an empty value. Only the local string changes.
        /// </summary>
        private void RemoveAlreadyDefinedNamespacesInTransUnitTag(XmlDocument doc, string tuText)
        {
            var namespacesToRemove = new List<string>() { " xmlns:m=\"" + doc.FirstChild.GetNamespaceOfPrefix("m") + "\"", " xmlns=\"" + doc.FirstChild.NamespaceURI + "\"" };
            foreach (var ns in namespacesToRemove)
            {
                tuText = tuText.Replace(ns, "");
            }
            tuWriter.WriteRaw(tuText);
            tuWriter.WriteRaw(Environment.NewLine);
        }

        /// <summary>
        /// Wraps source and target in one section whose single meta entry spans both texts; every
        /// unit-level setting below is attached to MetaList[0].
        /// </summary>
        private TranslatableSection CreateSection(SectionText source, SectionText target, List<int> partLabels, int maxLength, string keyNote, bool hasAltTrans)
        {
            var section = new TranslatableSection(source, target, SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit, SectionSplitJoinMode.NoJoinPrevNext, true);
            section.CreateNewMeta(false, section.Source.Length, section.Target.Length, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
            partLabels = partLabels.Distinct().ToList();
            foreach (int label in partLabels) section.MetaList[0].PartLabels.Add(label);
            // The lock flag is carried over only under the two options that lock at import; with
            // any other option the meta keeps its default.
            if (configuration.LockedSegments == MarkSegmentsAsLockedOptions.LockAtImportAndExport || configuration.LockedSegments == MarkSegmentsAsLockedOptions.LockAtImportDoNotLockAtExport)
            {
                section.MetaList[0].Locked = isLocked;
            }
            // Zero or a negative value means no limit and leaves the meta unchanged.
            if (maxLength > 0) section.MetaList[0].MaxLength = maxLength;
            // An inserted match needs both a score attribute and an alt-trans child. A score of 0
            // stores the source as the original translation; any other score stores none.
            if ((score >= 0) && hasAltTrans)
            {
                Segment originalTranslation = score == 0 ? source.ConvertToSegment() : null;
                // Only the two machine-translation origins give an MT match; every other origin,
                // including an empty one, counts as fuzzy.
                byte origin = transOrigin == "mt" || transOrigin == "machine-trans" ? InsertedMatch.MatchTypeMT : InsertedMatch.MatchTypeFuzzy;
                section.MetaList[0].InsertedMatch = new InsertedMatch(origin, originalTranslation, null, null, score, 0, false, false, true, null, null);
            }
            // A key note other than the empty string becomes a comment marked as coming from the
            // source file.
            if (keyNote != "")
            {
                section.MetaList[0].AddComment(new Comment(keyNote, "", TimeStamp.UtcNow, 0, CommentOrigin.SourceFile));
            }
            // confirmed 0 takes the state from trans-origin; unknown origins leave the default
            // state. Positive values map 1 and 2 to partially edited and higher to confirmed;
            // negatives throw.
            if (confirmed == 0)
            {
                switch (transOrigin)
                {
                    // A tm origin counts as proofread only when the target text is non-empty; an
                    // empty target means not started.
                    case "tm":
                        if (section.Target != null && section.Target.Length > 0)
                        {
                            section.MetaList[0].TranslationState = TranslationStates.Proofread;
                        }
                        else
                        {
                            section.MetaList[0].TranslationState = TranslationStates.NotStarted;
                        }
                        break;
                    case "mt":
                    case "machine-trans":
                        section.MetaList[0].TranslationState = TranslationStates.MachineTranslated;
                        break;
                    case "nt":
                        section.MetaList[0].TranslationState = TranslationStates.NotStarted;
                        break;
                }
            }
            else if (confirmed > 0)
            {
                if (confirmed == 1)
                {
                    section.MetaList[0].TranslationState = TranslationStates.PartiallyEdited;
                }
                else if (confirmed == 2)
                {
                    section.MetaList[0].TranslationState = TranslationStates.PartiallyEdited;
                }
                else
                {
                    section.MetaList[0].TranslationState = TranslationStates.ManuallyConfirmed;
                }
            }
            else
            {
                throw new Exception("The given m:confirmed attribute has invalid value.");
            }
            return section;
        }

        /// <summary>
        /// Scans text one character at a time, appending plain characters to sectionText and
        /// collecting possible tags in the tag buffer. A buffer starts at { when followed by a
        /// digit, a formatting character or j, at &lt; when followed by a digit or formatting
        /// character, or at a backslash before { or &lt;. It is resolved at the next } or &gt;.
        /// Text inside formatting runs comes back here through the formatting handlers.
        /// </summary>
        private void ProcessTranslatableTexts(SectionText sectionText, string text, List<int> partLabels, bool isSource)
        {
            string tag = String.Empty;
            string formatting = String.Empty;
            string closeMark = string.Empty;
            string unescapedValue = string.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                var vtsc = text.ElementAt(i);
                switch (vtsc)
                {
                    // Tabs and line breaks never stay as plain characters: each one becomes an
                    // mq:ch inline tag holding the character.
                    case '\t':
                    case '\n':
                    case '\r':
                        string attributeValue = vtsc.ToString();
                        // A CR followed by LF becomes one tag holding both characters; the LF is
                        // removed from the local copy of the text so the loop does not meet it
                        // again.
                        if (vtsc == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        {
                            text = text.Remove(i + 1, 1);
                            attributeValue = "\r\n";
                        }
                        ConvertNewlineAndTabToInlineTag(sectionText, attributeValue);
                        break;
                    // A { that cannot start a tag, such as one followed by a space or at the end
                    // of the text, is added as plain text.
                    case '{':
                        if (CheckIfValidTagStartingChar(i, text, true))
                        {
                            tag += vtsc.ToString();
                        }
                        else
                        {
                            sectionText.AppendString(vtsc);
                        }
                        break;
                    case '<':
                        // Join markers open only with {, so <j is treated as plain text here.
                        if (CheckIfValidTagStartingChar(i, text, false))
                        {
                            tag += vtsc.ToString();
                        }
                        else
                        {
                            sectionText.AppendString(vtsc);
                        }
                        break;
                    case '}':
                        // The buffer is resolved here. For example, {12} gives mark id 12, {j}
                        // gives a join, and <12} closes mark 12. A buffer that holds a backslash,
                        // or a < or > after a {, is never treated as a tag and is unescaped as
                        // text.
                        tag += vtsc.ToString();
                        if (tag.Length > 1 && tag.StartsWith("{") && !tag.Contains(@"\") && !tag.Contains("<") && !tag.Contains(">"))
                        {
                            var startMark = tag.Substring(1, tag.Length - 2);
                            if (startMark == "")
                            {
                                sectionText.AppendString(tag);
                            }
                            else if (startMark == "j")
                            {
                                // In structural mode the join becomes a structural break; on the
                                // source side it also opens a new part with the next part label,
                                // the next label number and a new preview span. Non-structural
                                // mode keeps the join as an empty inline tag named j.
                                if (isStructural)
                                {
                                    sectionText.AppendStructuralTag();
                                    if (isSource)
                                    {
                                        partLabels.Add(++partLabel);
                                        labelNumber++;
                                        previewCreator.WriteReplaceableSpan(labelNumber, groupId);
                                    }
                                }
                                else
                                {
                                    sectionText.AppendITag(new SectionTag(SectionTag.Types.Empty, "j"));
                                }
                            }
                            else if (startMark.All(c => Char.IsDigit(c)))
                            {
                                // Metadata is looked up for this side only. Example: with mark
                                // number 7, {3} in the source looks for the key 3_7 in the source
                                // metadata.
                                bool isSourceTualbeContains = isSource && markTunitMetadata.ContainsKey(startMark + "_" + markNumber);
                                bool isTargetTualbeContains = !isSource && markTunitTargetMetadata.ContainsKey(startMark + "_" + markNumber);
                                bool isContains = isSourceTualbeContains || isTargetTualbeContains;

                                // Without metadata the mark still becomes a tag, but with an empty
                                // value and no preview info; break leaves the switch after the
                                // buffer is cleared.
                                if (!isContains)
                                {
                                    var currentMarkPlaceholder = CreateMarkITagWithNoContent(SectionTag.Types.Empty, startMark);
                                    sectionText.AppendITag(currentMarkPlaceholder);
                                    tag = String.Empty;
                                    break;
                                }

                                var currentMarkITag = CreateMarkITag(SectionTag.Types.Empty, startMark, isSource);
                                sectionText.AppendITag(currentMarkITag);
                                // Preview info is added only when the caller supplied an open
                                // value for this key.
                                if (markOpenMetadata.ContainsKey(startMark + "_" + markNumber))
                                {
                                    var markMeta = getMarkMetadataValue(startMark + "_" + markNumber, isSource);
                                    previewCreator.AddMarkTagPreviewInfo(markNumber, startMark, markMeta, markOpenMetadata[startMark + "_" + markNumber], SectionTag.Types.Empty);
                                }
                            }
                            else
                            {
                                sectionText.AppendString(tag);
                            }
                        }
                        else if (tag.Length > 2 && tag.StartsWith("<") && !tag.Contains(@"\"))
                        {
                            var closeMarkTag = tag.Substring(1, tag.Length - 2);
                            if (closeMarkTag.All(c => Char.IsDigit(c)))
                            {
                                SectionTag currentMarkCloseITag = null;
                                // Unlike the opening side, a close checks the metadata of both
                                // sides, although a close tag never carries a value.
                                if (markTunitMetadata.ContainsKey(closeMarkTag + "_" + markNumber) || markTunitTargetMetadata.ContainsKey(closeMarkTag + "_" + markNumber))
                                {
                                    currentMarkCloseITag = CreateMarkITag(SectionTag.Types.Close, closeMarkTag, isSource);
                                }
                                else
                                {
                                    currentMarkCloseITag = CreateMarkITagWithNoContent(SectionTag.Types.Close, closeMarkTag);
                                    sectionText.AppendITag(currentMarkCloseITag);
                                    tag = String.Empty;
                                    break;
                                }
                                sectionText.AppendITag(currentMarkCloseITag);
                                if (markCloseMetadata.ContainsKey(closeMarkTag + "_" + markNumber))
                                {
                                    var markMeta = getMarkMetadataValue(closeMarkTag + "_" + markNumber, isSource);
                                    previewCreator.AddMarkTagPreviewInfo(markNumber, closeMarkTag, markMeta, markCloseMetadata[closeMarkTag + "_" + markNumber], SectionTag.Types.Close);
                                }
                            }
                            else
                            {
                                // A non-numeric closer, such as a formatting close with no opener
                                // before it, is unescaped and kept as text.
                                tag = EscapingHelper.Unescape(tag);
                                sectionText.AppendString(tag);
                            }
                        }
                        else
                        {
                            tag = EscapingHelper.Unescape(tag);
                            sectionText.AppendString(tag);
                        }
                        tag = String.Empty;
                        break;
                    case '>':
                        // Example: {b> opens bold. The run ends at the first <b} after this point;
                        // the text in between is unescaped and handled as formatted content, and
                        // the loop index jumps to the closing }.
                        tag += vtsc.ToString();
                        if (tag.Length > 2 && tag.StartsWith("{") && !tag.Contains(@"\"))
                        {
                            formatting = tag.Substring(1, tag.Length - 2);
                            if (formatting.All(c => Char.IsDigit(c)) || EscapingHelper.CheckIfFormattingIsValid(formatting))
                            {
                                closeMark = "<" + formatting + "}";
                                if ((text.IndexOf(closeMark, i + 1)) != -1)
                                {
                                    var formattedText = text.Substring(i + 1, (text.IndexOf(closeMark, i + 1)) - (i + 1));
                                    formattedText = EscapingHelper.Unescape(formattedText);
                                    HandleTextFormatting(sectionText, formattedText, formatting, isSource, partLabels);
                                    // i lands on the last character of the close marker, so the
                                    // loop's increment continues right after it.
                                    i = text.IndexOf(closeMark, i + 1) + closeMark.Length - 1;
                                    closeMark = string.Empty;
                                    formatting = string.Empty;
                                }
                                else
                                {
                                    // With no matching close in the rest of the text, the opener
                                    // becomes a lone open mark tag named by its formatting. It
                                    // carries a value when either side has metadata for the key,
                                    // and an empty value otherwise.
                                    if (markTunitMetadata.ContainsKey(formatting + "_" + markNumber) || markTunitTargetMetadata.ContainsKey(formatting + "_" + markNumber))
                                    {
                                        var markITag = CreateMarkITag(SectionTag.Types.Open, formatting, isSource);
                                        sectionText.AppendITag(markITag);
                                        if (markOpenMetadata.ContainsKey(formatting + "_" + markNumber))
                                        {
                                            var markMeta = getMarkMetadataValue(formatting + "_" + markNumber, isSource);
                                            previewCreator.AddMarkTagPreviewInfo(markNumber, formatting, markMeta, markOpenMetadata[formatting + "_" + markNumber], SectionTag.Types.Open);
                                        }
                                    }
                                    else
                                    {
                                        var markITag = CreateMarkITagWithNoContent(SectionTag.Types.Open, formatting);
                                        sectionText.AppendITag(markITag);
                                    }
                                    }
                            }
                            else
                            {
                                // A {…> buffer whose inside is neither digits nor accepted
                                // formatting stays as literal text, without unescaping.
                                sectionText.AppendString(tag);
                            }
                            
                        }
                        else
                        {
                            // A > that does not close a buffer started by {, such as a plain > in
                            // text, is unescaped and added as text.
                            tag = EscapingHelper.Unescape(tag);
                            sectionText.AppendString(tag);
                        }
                        tag = String.Empty;
                        break;
                    default:
                        // While a buffer is pending, every other character is collected into it.
                        if (tag != "")
                        {
                            tag += vtsc.ToString();
                        }
                        else
                        {
                            // A backslash starts a buffer only before { or <. Because the buffer
                            // then holds a backslash, it is later resolved as unescaped text
                            // rather than as a tag.
                            if (i < text.Length - 1 && vtsc == '\\')
                            {
                                if (text.ElementAt(i + 1) == '{' || text.ElementAt(i + 1) == '<')
                                {
                                    tag += vtsc.ToString();
                                }
                                else
                                {
                                    sectionText.AppendString(vtsc);
                                }
                            }
                            else
                            {
                                sectionText.AppendString(vtsc);
                            }
                        }
                        break;
                }
            }
            // An unterminated buffer, such as {12 at the end of the text, is kept as unescaped
            // text.
            if (tag != "")
            {
                tag = EscapingHelper.Unescape(tag);
                sectionText.AppendString(tag);
            }
        }

        /// <summary>
        /// Returns true only when a next character exists and is a digit, is accepted by
        /// EscapingHelper.CheckIfFormattingIsValid, or, when join tags are allowed, is j. Example:
        /// {3 and {j pass for {, while &lt;j fails for &lt;.
        /// </summary>
        private static bool CheckIfValidTagStartingChar(int i, string text, bool checkForJoinTag)
        {
            if (i + 1 < text.Length)
            {
                return Char.IsDigit(text[i + 1]) || EscapingHelper.CheckIfFormattingIsValid(text[i + 1].ToString()) || (checkForJoinTag && text[i + 1] == 'j');
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each tab or line break becomes an empty mq:ch tag whose val attribute holds the raw
        /// character or characters, and the preview is given the same tag object.
        /// </summary>
        private void ConvertNewlineAndTabToInlineTag(SectionText sectionText, string attributeValue)
        {
            var inlineTag = CreateMqChSectionTag(attributeValue);
            sectionText.AppendITag(inlineTag);
            previewCreator.AddNewlineOrTabInlineTagPreviewInfo(inlineTag);
        }

        private SectionTag CreateMqChSectionTag(string c)
        {
            var sa = new SectionAttribute("val", c);
            var inlineTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
            inlineTag.Attributes.Add(sa);
            return inlineTag;
        }

        /// <summary>
        /// Writes a target that holds only label placeholders. Structural example: labels 5 and 6
        /// give mmq-label elements with ids L5 and L6, separated by {j}. Non-structural mode writes
        /// only the first label, so an empty list throws there, which happens when a target comes
        /// before any source. The full end element keeps an explicit closing tag even when no label
        /// is written.
        /// </summary>
        private void CreateTargetElementWithPlaceholder(List<int> partLabels)
        {
            writer.WriteStartElement("target");
            if (isStructural)
            {
                for (int i = 0; i < partLabels.Count; i++)
                {
                    writer.WriteStartElement("mmq-label");
                    writer.WriteAttributeString("id", "L" + partLabels[i].ToString());
                    writer.WriteEndElement();
                    if (i != partLabels.Count - 1) writer.WriteString(joinSign);
                }
            }
            else
            {
                writer.WriteStartElement("mmq-label");
                writer.WriteAttributeString("id", "L" + partLabels[0].ToString());
                writer.WriteEndElement();
            }
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Attributes are matched by local name, so any prefix is accepted. MoveToElement at the
        /// end returns the reader to the trans-unit so that it can be copied and read whole.
        /// </summary>
        private void ProcessTheTransUnitAttributes()
        {
            while (xmlReader.MoveToNextAttribute())
            {
                switch (xmlReader.LocalName)
                {
                    case "locked":
                        // Only the exact value true locks the unit; any other value leaves it
                        // unlocked.
                        if (xmlReader.Value == "true")
                            isLocked = true;
                        break;
                    case "score":
                        // Parsed with the invariant culture, so a dot is the decimal separator and
                        // a malformed value throws. The fraction becomes a whole percentage with
                        // any remainder cut off; for example, 0.5 gives 50.
                        double scoreInDoubleFormat = Double.Parse(xmlReader.Value, CultureInfo.InvariantCulture);
                        score = (int)(scoreInDoubleFormat * 100);
                        break;
                    case "trans-origin":
                        transOrigin = xmlReader.Value;
                        break;
                    case "confirmed":
                        // Parsed with the current culture; a non-numeric value throws here, and a
                        // negative value is rejected later in CreateSection.
                        confirmed = int.Parse(xmlReader.Value);
                        break;
                }
            }
            xmlReader.MoveToElement();
        }

        /// <summary>
        /// First pass over the unit's direct children: it flags whether a target and an alt-trans
        /// are present, and loads mark metadata from both metadata elements before any text is
        /// parsed.
        /// </summary>
        private void PreProcessTransUnit(XmlNodeList childNodes, out bool hasTarget, out bool hasAltTrans)
        {
            hasTarget = false;
            hasAltTrans = false;
            foreach (XmlNode child in childNodes)
            {
                if (child is XmlElement)
                {
                    XmlElement e = child as XmlElement;
                    switch (e.LocalName)
                    {
                        case "target":
                            hasTarget = true;
                            break;
                        case "tunit-metadata":
                            HandleMarkTagInTunitMetadata(e, true);
                            break;
                        case "tunit-target-metadata":
                            HandleMarkTagInTunitMetadata(e, false);
                            break;
                        case "alt-trans":
                            hasAltTrans = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only mark children are read; everything else in the metadata element is ignored.
        /// </summary>
        private void HandleMarkTagInTunitMetadata(XmlElement tunitMetadata, bool isSource)
        {
            XmlNodeList tunitMetadataChildren = tunitMetadata.ChildNodes;
            foreach (XmlNode child in tunitMetadataChildren)
            {
                if (child is XmlElement)
                {
                    XmlElement e = child as XmlElement;
                    switch (e.LocalName)
                    {
                        case "mark":
                            InsertMarkContentInMarkMetadataList(e, isSource);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each content child of a mark is stored under the mark's id plus the mark number.
        /// Dictionary.Add throws on a repeated key, so two marks with the same id on one side, or
        /// two content elements in one mark, stop the import; a mark without an id attribute also
        /// fails.
        /// </summary>
        private void InsertMarkContentInMarkMetadataList(XmlElement element, bool isSource)
        {
            XmlNodeList markChildren = element.ChildNodes;
            foreach (XmlNode child in markChildren)
            {
                if (child is XmlElement)
                {
                    XmlElement e = child as XmlElement;
                    switch (e.LocalName)
                    {
                        case "content":
                            if (isSource)
                            {
                                markTunitMetadata.Add(element.Attributes.GetNamedItem("id").InnerText + "_" + markNumber, e.InnerText);
                            }
                            else
                            {
                                markTunitTargetMetadata.Add(element.Attributes.GetNamedItem("id").InnerText + "_" + markNumber, e.InnerText);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A numeric formatting run is a custom paired mark: an Init tag with open metadata, the
        /// recursively parsed content, then a closing tag with close metadata.
        /// </summary>
        private void HandleCustomPairedTag(SectionText sectionText, string formattedText, string formatting, bool isSource, List<int> partLabels)
        {
            string mid = formatting + "_" + markNumber;
            string HTMLValue = string.Empty;
            if (markOpenMetadata.ContainsKey(mid))
            {
                HTMLValue = markOpenMetadata[mid];
            }
            HandleMarkITag(sectionText, mid, HTMLValue, SectionTag.Types.Open, formatting, isSource);
            ProcessTranslatableTexts(sectionText, formattedText, partLabels, isSource);
            // Reset so that the close tag gets no preview info unless close metadata exists for
            // the key.
            HTMLValue = string.Empty;
            if (markCloseMetadata.ContainsKey(mid))
            {
                HTMLValue = markCloseMetadata[mid];
            }
            HandleMarkITag(sectionText, mid, HTMLValue, SectionTag.Types.Close, formatting, isSource);
        }

        /// <summary>
        /// Chooses a tag carrying this side's metadata value when this side has an entry, and an
        /// empty-valued tag otherwise. The preview is given info only when an HTML value was found.
        /// Unlike the scanner's close branch, only this side's metadata counts here.
        /// </summary>
        private void HandleMarkITag(SectionText sectionText, string markId, string HTMLValue, SectionTag.Types type, string formatting, bool isSource)
        {
            SectionTag markITag;
            if ((isSource && markTunitMetadata.ContainsKey(formatting + "_" + markNumber)) || (!isSource && markTunitTargetMetadata.ContainsKey(formatting + "_" + markNumber)))
            {
                markITag = CreateMarkITag(type, formatting, isSource);
            }
            else
            {
                markITag = CreateMarkITagWithNoContent(type, formatting);
            }
            
            sectionText.AppendITag(markITag);
            if (HTMLValue != "")
            {
                var markMeta = getMarkMetadataValue(markId, isSource);
                previewCreator.AddMarkTagPreviewInfo(markNumber, formatting, markMeta, HTMLValue, type);
            }
        }

        private void HandleTextFormatting(SectionText sectionText, string formattedText, string formatting, bool isSource, List<int> partLabels)
        {
            // Digits mean a custom paired mark. Otherwise each letter sets one style, so {bi>
            // gives bold and italic.
            if (formatting.All(c => Char.IsDigit(c)))
            {
                HandleCustomPairedTag(sectionText, formattedText, formatting, isSource, partLabels);
                return;
            }
            bool bold = formatting.Contains("b");
            bool italic = formatting.Contains("i");
            bool underlined = formatting.Contains("u");
            bool superscripted = formatting.Contains("^");
            bool subscripted = formatting.Contains("_");

            SectionText textBetweenCurlyBraces = new SectionText();
            // The inner text is parsed on its own so that its tags and characters can be appended
            // again with the style flags; structural breaks are appended without styles.
            ProcessTranslatableTexts(textBetweenCurlyBraces, formattedText, partLabels, isSource);
            foreach (SectionChar sChar in textBetweenCurlyBraces.Chars)
            {
                if (sChar.ITag != null)
                {
                    sectionText.AppendITag(sChar.ITag, bold, italic, underlined, superscripted, subscripted);
                }
                else if (sChar.IsStructuralTag)
                {
                    sectionText.AppendStructuralTag();
                }
                else
                {
                    sectionText.AppendString(sChar.Char.Value, bold, italic, underlined, superscripted, subscripted);
                }
            }
        }

        /// <summary>
        /// Closing mark tags carry no val attribute; other types carry the metadata
        /// content for this side.
        /// </summary>
        private SectionTag CreateMarkITag(SectionTag.Types type, string mid, bool isSource)
        {
            var markITag = new SectionTag(type, "mark");
            markITag.Attributes.Add(new SectionAttribute("mid", mid));
            markITag.Attributes.Add(new SectionAttribute("marknr", markNumber.ToString()));
            if (type != SectionTag.Types.Close)
            {
                // Example: mid 3 with mark number 7 reads the value stored under 3_7; on the
                // target side a missing entry falls back to the source metadata.
                string mppid = mid + "_" + markNumber;
                markITag.Attributes.Add(new SectionAttribute("val", getMarkMetadataValue(mppid, isSource)));
            }
            return markITag;
        }

        /// <summary>
        /// Builds the same mid and marknr attributes as a content-bearing mark, with an empty val
        /// on tags that are not close tags.
        /// </summary>
        private SectionTag CreateMarkITagWithNoContent(SectionTag.Types type, string mid)
        {
            var markITag = new SectionTag(type, "mark");
            markITag.Attributes.Add(new SectionAttribute("mid", mid));
            markITag.Attributes.Add(new SectionAttribute("marknr", markNumber.ToString()));
            if (type != SectionTag.Types.Close)
            {
                markITag.Attributes.Add(new SectionAttribute("val", ""));
            }
            return markITag;
        }

        /// <summary>
        /// Source lookups use only source metadata. Target lookups try target metadata first, then
        /// source metadata, and return an empty string when neither has the key.
        /// </summary>
        private string getMarkMetadataValue(string markId, bool isSource)
        {
            if (isSource)
            {
                return markTunitMetadata.ContainsKey(markId) ? markTunitMetadata[markId] : String.Empty;
            }
            else
            {
                return markTunitTargetMetadata.ContainsKey(markId) ? markTunitTargetMetadata[markId] : markTunitMetadata.ContainsKey(markId) ? markTunitMetadata[markId] : String.Empty;
            }
        }
    }
}
