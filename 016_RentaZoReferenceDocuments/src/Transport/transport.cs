/*
 * Writes alignment reference documents to an XLIFF dialect and reads them back. The export policy
 * decodes each document row's tag bytes into an alignment row tag, then writes the file element, a
 * header, one trans-unit per row and, on request, the preview folder as base64. Each trans-unit
 * carries the source and target segments, change data, confidence and link attributes, plus
 * optional source and target meta elements holding whitespace and split positions. The import
 * policy walks the same structure and fills an ImportAspect with file-level data and one
 * AlignmentRowTag per row, kept in step with a list of translation rows. The header must be read
 * before the rows, because row parsing uses the tag definition it sets, and neither policy
 * supports skeletons or major versions.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Versioning;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.DocConverterFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Languages;
using Segment = RentaZo.CoreStructures.Segment;
using SubSegmentLookupInfo = RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;


namespace RentaZo.ReferenceDocuments.Transport
{
    #region AlignmentRefDocXliffExportPolicy

    /// <summary>Xliff export implementation for alignment reference documents.</summary>
    internal class AlignmentRefDocXliffExportPolicy : XliffExportPolicyBase, IXliffExportPolicy
    {
        #region Construction

        /// <summary>
        /// Stores the inputs and decodes every row's Tag bytes up front into rowTags, so rowTags[i]
        /// always belongs to rows[i].
        /// </summary>
        internal AlignmentRefDocXliffExportPolicy(RefDocInfo refDocInfo, DocumentRow[] documentRows, CorpusProxy corpusProxy, IProgressContext progressContext)
        {
            this.refDocInfo = refDocInfo;
            this.rows = documentRows;
            this.corpusProxy = corpusProxy;

            this.progressContext = progressContext;

            rowTags = new AlignmentRowTag[rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                // The whole Tag byte array of the row is wrapped and parsed; a row with a null Tag
                // makes construction fail.
                rowTags[i] = new AlignmentRowTag(new ByteBuffer(rows[i].Tag, rows[i].Tag.Length));
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Written as the datatype attribute of the file element.
        /// </summary>
        internal const string _DataType = "x-mmq-AlignmentRefDoc";

        #endregion

        #region IXliffExportPolicy Members

        /// <summary>
        /// Starts the file element and writes its attributes, but leaves it open for the caller to
        /// close after the header and body are written.
        /// </summary>
        public void OpenFileTag(XmlTextWriter xliff)
        {
            xliff.WriteStartElement("file");
            xliff.WriteAttributeString("original", refDocInfo.Name + refDocInfo.OriginalExtension);
            xliff.WriteAttributeString("datatype", _DataType);

            // Stored codes are three-letter ISO codes; XLIFF gets the two-letter code in lower
            // case, and the importer maps it back to three letters.
            string sourceLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(refDocInfo.SourceLangCode).ToLower(System.Globalization.CultureInfo.InvariantCulture);
            xliff.WriteAttributeString("source-language", sourceLangIso2);

            // A document without a target language gets no target-language attribute; on import
            // the target code then stays null.
            if (refDocInfo.TargetLangCode != null)
            {
                string targetLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(refDocInfo.TargetLangCode).ToLower(System.Globalization.CultureInfo.InvariantCulture);
                xliff.WriteAttributeString("target-language", targetLangIso2);
            }

            xliff.WriteStartAttribute("mq:finished");
            xliff.WriteValue(refDocInfo.FinishedAlignment);
            xliff.WriteEndAttribute();
        }

        /// <summary>
        /// Opens the document's storage service only for the length of the call and passes its tag
        /// definition, external preview info and preview flag to the shared header writer.
        /// </summary>
        public void WriteHeader(XmlTextWriter xliff)
        {
            // The using block disposes the storage service even if writing the header throws.
            using (IDocumentStorageService ds = corpusProxy.GetDocumentStorageService(refDocInfo))
            {
                string previewDir = ds.GetPreviewFolder();
                // Only true when the preview folder exists and holds at least one file or
                // subfolder. A missing folder counts as having no preview.
                bool dirHasAnyFile = previewDir != null && Directory.Exists(previewDir) && (Directory.GetFiles(previewDir).Length + Directory.GetDirectories(previewDir).Length) > 0;
                base.WriteReferenceDocumentHeader(
                        xliff, ds.TagDefinition, ds.ExternalPreviewInfo, refDocInfo.KeyWords,
                        dirHasAnyFile,
                        RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion().ToString(),
                        refDocInfo.StructuralAlignment,
                        refDocInfo.Description);
            }
        }

        public string NamespaceURI { get { return "MQXliff-AlignmentRefDoc"; } }

        /// <summary>
        /// Writes one trans-unit per row in array order, reporting progress as the index of the row
        /// about to be written out of rows.Length.
        /// </summary>
        public void WriteRows(XmlTextWriter xliff)
        {
            if (progressContext != null)
            {
                progressContext.MaxProgress = rows.Length;
                progressContext.CurrentProgress = 0;
            }
            for (int i = 0; i < rows.Length; ++i)
            {
                if (progressContext != null)
                {
                    // Progress and the cancel flag are checked before each row; on cancel the
                    // method returns at once, and the output holds only the rows written so far.
                    progressContext.CurrentProgress = i;
                    if (progressContext.IsCancelled)
                        return;
                }

                writeRow(xliff, i);
            }
        }

        /// <summary>
        /// Reference documents carry no skeleton, so any call fails.
        /// </summary>
        public void WriteSkeleton(XmlTextWriter xml)
        {
            throw new Exception("Ref docs do not have skeleton.");
        }

        public void WritePreview(XmlTextWriter xml)
        {
            using (IDocumentStorageService ds = corpusProxy.GetDocumentStorageService(refDocInfo))
            {
                string previewDir = ds.GetPreviewFolder();
                if (previewDir != null && Directory.Exists(previewDir))
                    base.WriteDirectoryAsBase64(xml, previewDir);
            };
        }

        /// <summary>
        /// Reports zero major versions; GetPolicyForMajorVersion throws for any number.
        /// </summary>
        public int AvailableMajorVersions { get { return 0; } }

        public IXliffExportPolicy GetPolicyForMajorVersion(int vernum)
        {
            throw new Exception("Refdocs dont have major versions.");
        }

        /// <summary>
        /// These options are accepted and ignored; the preview is written whenever WritePreview is
        /// called.
        /// </summary>
        public bool IncludeSkeleton { set { } }

        public bool IncludePreview { set { } }

        public bool ExportMinorVersionStore { set { } }

        #endregion

        #region Data

        protected RefDocInfo refDocInfo;
        protected DocumentRow[] rows;
        /// <summary>
        /// Parallel to rows, filled by the constructor.
        /// </summary>
        protected AlignmentRowTag[] rowTags;
        protected CorpusProxy corpusProxy;

        private IProgressContext progressContext;

        #endregion

        #region Private methods

        /// <summary>
        /// Writes row i as a trans-unit with its attributes, then source, target and any meta
        /// elements, with line breaks between them.
        /// </summary>
        private void writeRow(XmlTextWriter xliff, int i)
        {
            DocumentRow row = rows[i];

            xliff.WriteStartElement("trans-unit");
            // Ids are one-based: the row at index 0 is written with id "1".
            xliff.WriteAttributeString("id", (i + 1).ToString());
            AlignmentRowTag tag = rowTags[i];

            string modifUser;
            DateTime changeDate;
            // The most recent of the tag's, the source's and the target's change data is used, so
            // one user and one time describe the whole row.
            GetRowChangeData(out modifUser, out changeDate, row, tag);

            if (!string.IsNullOrEmpty(modifUser))
                xliff.WriteAttributeString("mq:modifyingusername", modifUser);
            if (changeDate != DateTime.MinValue)
            {
                xliff.WriteStartAttribute("mq:lastmodificationtime");
                xliff.WriteValue(changeDate);
                xliff.WriteEndAttribute();
            }

            // Invariant culture keeps the decimal point stable, e.g. 0.75 rather than "0,75",
            // matching the invariant parse on import.
            xliff.WriteAttributeString("mq:confidence", tag.Confidence.ToString(System.Globalization.CultureInfo.InvariantCulture));

            Guid empty = Guid.Empty;

            // The cross-pair attribute is written only when the tag holds a non-empty GUID; on
            // import its absence leaves the GUID empty.
            if (empty.CompareTo(tag.CrossGuid) != 0)
                xliff.WriteAttributeString("mq:crosspair", tag.CrossGuid.ToString());

            xliff.WriteStartAttribute("mq:splitjoinbyuser");
            xliff.WriteValue(tag.SplitJoinByUser);
            xliff.WriteEndAttribute();

            xliff.WriteStartAttribute("mq:type");
            xliff.WriteValue(tag.Type.ToString());
            xliff.WriteEndAttribute();

            xliff.WriteWhitespace("\r\n");

            XliffExportIdHolder xliffExportHolder;
            xliff.WriteStartElement("source");
            {
                // The holder is created before the null check, so the target below always gets an
                // initialised holder even when the source is null.
                xliffExportHolder = new XliffExportIdHolder();

                if (row.SourceSegment != null)
                    WriteToXliff(row.SourceSegment, xliff, xliffExportHolder, row.SourceSegment.FinalITags.ToList(), null);

                // A null segment still produces a source element, so the importer always finds a
                // source and a target per trans-unit.
                xliff.WriteFullEndElement(); 
            }
            xliff.WriteWhitespace("\r\n");

            xliff.WriteStartElement("target");
            {
                if (row.TargetSegment != null)
                {
                    // The same holder that served the source is switched to target mode before the
                    // target is written.
                    xliffExportHolder.TargetUnderProcessing();
                    WriteToXliff(row.TargetSegment, xliff, xliffExportHolder, row.TargetSegment.FinalITags.ToList(), null);
                }

                xliff.WriteFullEndElement();
            }
            xliff.WriteWhitespace("\r\n");

            // Meta elements are written only for sides that have meta, so split positions of a
            // side without meta are not exported.
            if (tag.SourceMeta != null)
                WriteMetaAndSplitpos(xliff, tag.SourceMeta, tag.SourceSplitPositions, "sourcemeta");
            if (tag.TargetMeta != null)
                WriteMetaAndSplitpos(xliff, tag.TargetMeta, tag.TargetSplitPositions, "targetmeta");

            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");
        }

        /// <summary>
        /// Writes one mq meta element: id, structural labels, optional context id and structural
        /// position, then starting and ending whitespace and the split position list.
        /// </summary>
        private void WriteMetaAndSplitpos(XmlTextWriter xliff, RowMeta rowMeta, List<int> splitPosList, string tagname)
        {
            xliff.WriteStartElement("mq:" + tagname);
            // For a null meta an empty element is written, and split positions without a meta are
            // refused with an exception.
            if (rowMeta == null)
            {
                xliff.WriteEndElement();
                xliff.WriteString("\r\n");
                if (splitPosList.Count > 0)
                    throw new Exception("With splitpos, give a meta as well.");
                return;
            }
            xliff.WriteStartAttribute("mq:id");
            xliff.WriteValue(rowMeta.RowID.ToString());
            xliff.WriteEndAttribute();
            xliff.WriteStartAttribute("mq:firstlabel");
            xliff.WriteValue(rowMeta.FirstStructuralTagLabel);
            xliff.WriteEndAttribute();
            xliff.WriteStartAttribute("mq:lastlabel");
            xliff.WriteValue(rowMeta.LastStructuralTagLabel);
            xliff.WriteEndAttribute();
            if (rowMeta.ContextId != null)
            {
                xliff.WriteStartAttribute("mq:contextid");
                xliff.WriteValue(rowMeta.ContextId);
                xliff.WriteEndAttribute();
            }
            if (rowMeta.StructuralPosition != null)
            {
                xliff.WriteStartAttribute("mq:structpos");
                xliff.WriteValue(rowMeta.StructuralPosition);
                xliff.WriteEndAttribute();
            }
            xliff.WriteStartElement("mq:startingws");
            // xml:space="preserve" keeps the whitespace text unchanged for readers that honour it.
            xliff.WriteAttributeString("xml:space", "preserve");
            WriteToXliff(rowMeta.StartingWhitespaces, xliff, new XliffExportIdHolder(), null, null);
            xliff.WriteEndElement();
            xliff.WriteString("\r\n");
            xliff.WriteStartElement("mq:endingws");
            xliff.WriteAttributeString("xml:space", "preserve");
            WriteToXliff(rowMeta.EndingWhitespaces, xliff, new XliffExportIdHolder(), null, null);
            xliff.WriteEndElement();
            xliff.WriteString("\r\n");
            xliff.WriteStartElement("mq:splitposlist");
            foreach (int splitPos in splitPosList)
            {
                xliff.WriteStartElement("mq:sp");
                // pos is written without a prefix; the importer accepts it with or without the mq
                // namespace.
                xliff.WriteStartAttribute("pos");
                xliff.WriteValue(splitPos);
                xliff.WriteEndAttribute();
                xliff.WriteEndElement();
            }
            xliff.WriteEndElement();
            xliff.WriteEndElement();
            xliff.WriteString("\r\n");
        }

        /// <summary>
        /// Starts from the tag's change data and replaces it with a segment's time and user
        /// whenever that time is strictly later.
        /// </summary>
        private void GetRowChangeData(out string modifuser, out DateTime changeDate, DocumentRow row, AlignmentRowTag t)
        {
            changeDate = t.LastChanged;
            modifuser = t.UserName;

            // Example: tag at 10:00, target at 10:05, source at 10:03 yields the target's user and
            // 10:05; on equal times the earlier candidate is kept, so the tag wins a tie.
            if (row.TargetSegModifTime > changeDate)
            {
                changeDate = row.TargetSegModifTime;
                modifuser = row.TargetSegModifUser;
            }
            if (row.SourceSegModifTime > changeDate)
            {
                changeDate = row.SourceSegModifTime;
                modifuser = row.SourceSegModifUser;
            }

            if (row.TargetSegModifTime > changeDate)
            {
                changeDate = row.TargetSegModifTime;
                modifuser = row.TargetSegModifUser;
            }
        }

        #endregion
    }

    #endregion

    #region AlignmentRefDocXliffImportPolicy

    /// <summary>
    /// Reads an alignment reference document from XLIFF; ReadFileTag, ReadHeader and ReadRows fill
    /// the aspect and the row list that the properties expose.
    /// </summary>
    public class AlignmentRefDocXliffImportPolicy : XliffImportPolicyBase, IXliffImportPolicy
    {
        public AlignmentRefDocXliffImportPolicy(IProgressContext progressContext = null)
        {
            this.progressContext = progressContext;
        }

        /// <summary>
        /// File-level data plus one AlignmentRowTag per imported row, in trans-unit order, so
        /// Tags[i] belongs to the i-th row in Rows.
        /// </summary>
        public class ImportAspect
        {
            public string Name;
            public string OriginalExtension;
            public string SourceLangCode;
            public string TargetLangCode;
            public List<string> Keywords = new List<string>();
            public bool IsStructural;
            public bool FinishedAlignment;
            public List<AlignmentRowTag> Tags = new List<AlignmentRowTag>();
            public string Description = "";
        }

        #region ReadHeader, ReadData

        /// <summary>
        /// Reads the name, extension, languages and finished flag from the attributes of the file
        /// element.
        /// </summary>
        public void ReadFileTag(XmlTextReader orig)
        {
            orig.MoveToAttribute("original");
            // The original attribute is split, e.g. "report.docx" gives the name "report" and the
            // extension ".docx".
            aspect.Name = Path.GetFileNameWithoutExtension(orig.Value);
            aspect.OriginalExtension = Path.GetExtension(orig.Value);

            orig.MoveToAttribute("source-language");
            aspect.SourceLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(orig.Value);
            if (orig.MoveToAttribute("target-language"))
                aspect.TargetLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(orig.Value);

            // Without the attribute the document counts as not finished; a value other than true
            // or false makes bool.Parse throw.
            if (orig.MoveToAttribute("mq:finished"))
                aspect.FinishedAlignment = bool.Parse(orig.Value);
        }

        /// <summary>
        /// Fills the tag definition, keywords, structural flag, external preview info and
        /// description through the shared header reader.
        /// </summary>
        public void ReadHeader(XmlTextReader orig)
        {
            ReadReferenceDocumentHeader(orig, ref tagDef, ref aspect.Keywords,
                ref aspect.IsStructural, ref externalPreviewInfo, ref aspect.Description);

            // An empty definition replaces a missing one so the row parsing, which passes tagDef
            // on, has a definition to use.
            if (tagDef == null)
                tagDef = TagDefinition.CreateEmpty();
        }

        /// <summary>
        /// Reference documents have no birth id, group ids, document name, version data or split
        /// and join restrictions, so these members return fixed empty values.
        /// </summary>
        public Guid BirthId { get { return Guid.Empty; } }

        public string SourceLangCode { get { return aspect.SourceLangCode; } }

        public string TargetLangCode { get { return aspect.TargetLangCode; } }

        public object Aspect { get { return aspect; } }

        public bool NoSplitJoin { get { return false; } }

        public string DocumentName { get { return null; } }

        public Guid LangIndependentGroupId { get { return Guid.Empty; } }

        public Guid MultiDocGroupId { get { return Guid.Empty; } }

        public TagDefinition TagDefinition { get { return tagDef; } }

        public override ExternalPreviewInfo ExternalPreviewInfo { get { return externalPreviewInfo; } }

        protected override String NamespaceURI
        {
            get { return "MQXliff-AlignmentRefDoc"; }
        }

        /// <summary>
        /// Scans node by node until the end of input or a node named endTagName; each trans-unit
        /// element is handed to ReadRow, other nodes are skipped.
        /// </summary>
        public void ReadRows(XmlTextReader xliff, string endTagName, Stream progressStream)
        {
            while (!xliff.EOF && xliff.Name != endTagName)
            {
                if (xliff.LocalName == "trans-unit" && xliff.NodeType == XmlNodeType.Element)
                {
                    if (progressContext != null)
                    {
                        // Progress here is the byte position in the input stream, not a row count;
                        // on cancel the rows read so far stay in the list.
                        progressContext.CurrentProgress = (int)progressStream.Position;
                        if (progressContext.IsCancelled)
                            return;
                    }
                    ReadRow(xliff);
                }
                else
                    xliff.Read();
            }
        }

        /// <summary>
        /// Parses one trans-unit into a translation row plus an AlignmentRowTag that holds its
        /// confidence, link data, meta and split positions.
        /// </summary>
        private void ReadRow(XmlTextReader xliff)
        {
            if (xliff.MoveToAttribute("id"))
                transUnitId = xliff.Value;
            string modifyingusername = null;
            // Attributes are looked up by local name and the dialect's namespace URI, matching the
            // mq-prefixed attributes the exporter writes.
            if (xliff.MoveToAttribute("modifyingusername", NamespaceURI))
                modifyingusername = xliff.Value;

            DateTime lastmodificationtime = DateTime.MinValue;
            if (xliff.MoveToAttribute("lastmodificationtime", NamespaceURI))
                lastmodificationtime = DateTime.Parse(xliff.Value).ToUniversalTime();

            // Confidence, splitjoinbyuser and type are required; a missing one stops the import
            // with an exception.
            if (!xliff.MoveToAttribute("confidence", NamespaceURI))
                throw new Exception("confidence is missing.");
            float confidence = float.Parse(xliff.Value, System.Globalization.CultureInfo.InvariantCulture);

            Guid crossGuid = Guid.Empty;
            if (xliff.MoveToAttribute("crosspair", NamespaceURI))
                crossGuid = new Guid(xliff.Value);

            if (!xliff.MoveToAttribute("splitjoinbyuser", NamespaceURI))
                throw new Exception("splitjoinbyuser is missing.");
            bool splitJoinByUser = bool.Parse(xliff.Value);

            AlignmentLinkType type = AlignmentLinkType.Auto; // ToBeTranslated in no AlignmentLinkType: an unknown type stays an automatic link
            if (!xliff.MoveToAttribute("type", NamespaceURI))
                throw new Exception("type is missing.");
            // A type name that the enum does not know is ignored instead of failing the import.
            try
            {
                type = (AlignmentLinkType)Enum.Parse(type.GetType(), xliff.Value);
            }
            catch
            {

            }
            // An empty source or target element leaves Segment.Empty.
            xliff.ReadToFollowing("source");
            Segment sourceSegment = Segment.Empty;
            if (!xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("source");
                sourceSegment = ReadSegmentFromXliff(xliff, "source", this.transUnitId, this.tagDef, true, null, false).Segment;
            }

            xliff.ReadToFollowing("target");

            Segment targetSegment = Segment.Empty;

            if (!xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("target");
                targetSegment = ReadSegmentFromXliff(xliff, "target", this.transUnitId, this.tagDef, true, null, false).Segment;
            }


            // Skips to the source meta, the target meta or the next trans-unit; either meta
            // element may be absent.
            while (!xliff.EOF && xliff.LocalName != "trans-unit" && xliff.LocalName != "sourcemeta" && xliff.LocalName != "targetmeta")
                xliff.Read();

            RowMeta sourceMeta = null;
            List<int> sourceSplitPositions = new List<int>();
            if (xliff.LocalName == "sourcemeta")
                ReadMetaAndSplitpos(xliff, ref sourceMeta, ref sourceSplitPositions, "sourcemeta");

            // Stops at targetmeta, the next trans-unit or the end of input.
            while (!xliff.EOF && xliff.LocalName != "trans-unit" && xliff.LocalName != "targetmeta")
                xliff.Read();

            RowMeta targetMeta = null;
            List<int> targetSplitPositions = new List<int>();
            if (xliff.LocalName == "targetmeta")
                ReadMetaAndSplitpos(xliff, ref targetMeta, ref targetSplitPositions, "targetmeta");

            // Sub-segment lookup lists start empty; change time, type and user are set after
            // construction.
            AlignmentRowTag artag = new AlignmentRowTag(sourceMeta, targetMeta,
                                        sourceSplitPositions, targetSplitPositions, new List<SubSegmentLookupInfo>(), new List<SubSegmentLookupInfo>(),null)
                                        { Confidence = confidence, CrossGuid = crossGuid };
            artag.LastChanged = lastmodificationtime;
            artag.Type = type;
            artag.UserName = modifyingusername;

            aspect.Tags.Add(artag);

            // Every row shares the same placeholder meta and decoration objects; the real meta of
            // the row lives in the tag added to aspect.Tags.
            this.rows.Add(new TranslationRowImpl(sourceSegment, targetSegment, dummyMeta, dummyDecor));
        }

        /// <summary>
        /// Reads a sourcemeta or targetmeta element into a RowMeta and its split positions, moving
        /// through the optional child elements in the exporter's order.
        /// </summary>
        private void ReadMetaAndSplitpos(XmlTextReader xliff, ref RowMeta rowMeta, ref List<int> splitPosList, string tagname)
        {
            // An empty meta element yields no meta and an empty split position list.
            if (xliff.IsEmptyElement)
            {
                rowMeta = null;
                splitPosList = new List<int>();
                return;
            }
            if (!xliff.MoveToAttribute("id", NamespaceURI))
                throw new Exception("splitjoinbyuser is missing.");
            Guid id = new Guid(xliff.Value);
            if (!xliff.MoveToAttribute("firstlabel", NamespaceURI))
                throw new Exception("firstlabel is missing.");
            int firstLabel = int.Parse(xliff.Value);
            if (!xliff.MoveToAttribute("lastlabel", NamespaceURI))
                throw new Exception("lastlabel is missing.");
            int lastLabel = int.Parse(xliff.Value);
            string comment = null;
            if (xliff.MoveToAttribute("comment", NamespaceURI))
                comment = xliff.Value;
            string contextid = null;
            if (xliff.MoveToAttribute("contextid", NamespaceURI))
                contextid = xliff.Value;
            string structpos = null;
            if (xliff.MoveToAttribute("structpos", NamespaceURI))
                structpos = xliff.Value;

            // Each scan stops at the next expected child or at the meta element's own end node, so
            // a missing child is skipped, not searched for past the element.
            while (xliff.LocalName != tagname && xliff.LocalName != "startingws" && xliff.LocalName != "endingws" && xliff.LocalName != "splitposlist")
                xliff.Read();
            FormattedString startingws = FormattedString.Empty;
            if (xliff.LocalName == "startingws" && !xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("startingws", NamespaceURI);
                // Only the text is kept; the whitespace is read without a tag definition.
                startingws = ReadSegmentFromXliff(xliff, "startingws", transUnitId, null, false, null, false).Segment.FinalText;
            }

            while (xliff.LocalName != tagname && xliff.LocalName != "endingws" && xliff.LocalName != "splitposlist")
                xliff.Read();
            FormattedString endingws = FormattedString.Empty;
            if (xliff.LocalName == "endingws" && !xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("endingws", NamespaceURI);
                endingws = ReadSegmentFromXliff(xliff, "endingws", transUnitId, null, false, null, false).Segment.FinalText;
            }
            // The comment attribute read above is not stored in the meta.
            rowMeta = new RowMeta(id, contextid, structpos, startingws, endingws, firstLabel, lastLabel);

            while (xliff.LocalName != tagname && xliff.LocalName != "splitposlist")
                xliff.Read();
            if (xliff.LocalName == "splitposlist" && !xliff.IsEmptyElement)
            {
                splitPosList = new List<int>();
                xliff.ReadStartElement();
                // Reads until the closing splitposlist node. Each sp element without a pos
                // attribute is skipped.
                while (xliff.LocalName != "splitposlist")
                {
                    // A split position is accepted with a namespaced or a plain pos attribute; an
                    // sp without either is ignored, and a non-numeric value makes int.Parse throw.
                    if (xliff.LocalName == "sp" && (xliff.MoveToAttribute("pos", NamespaceURI) || xliff.MoveToAttribute("pos")))
                        splitPosList.Add(int.Parse(xliff.Value));
                    xliff.Read();
                }
            }
        }

        /// <summary>
        /// Exposes the live list, so callers see rows in the order they were read.
        /// </summary>
        public IEnumerable<TranslationRowImpl> Rows { get { return rows; } }

        #endregion

        #region ReadSkeleton, ReadPreview

        /// <summary>
        /// Reference documents have no skeleton to read.
        /// </summary>
        public void ReadSkeleton(XmlTextReader xliff, string skeletonDir)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unpacks the base64 preview into previewDir and clears cached previews for that folder.
        /// </summary>
        public bool ReadPreview(XmlTextReader xliff, string previewDir)
        {
            try
            {
                ExtractDirectoryFromBase64(xliff, previewDir);
                InvalidatePreviewCaches(previewDir);
                return true;
            }
            catch (Exception)
            {
                // Any failure in extraction or cache invalidation is reported as false instead of
                // an exception.
                return false;
            }
        }

        /// <summary>
        /// No version, history or LQA data is imported for reference documents.
        /// </summary>
        public MajorVersionInfo MajorVersionInfo { get { return null; } }

        public List<VersioningAspect.RowHistoryData> RowHistory { get { return null; } }

        public LQAModel LQAModel { get { return null; } }
        #endregion

        #region Fields

        /// <summary>
        /// Filled by ReadFileTag, ReadHeader and ReadRow and exposed through Aspect.
        /// </summary>
        private ImportAspect aspect = new ImportAspect();

        /// <summary>
        /// One entry per trans-unit read, in the same order as aspect.Tags.
        /// </summary>
        List<TranslationRowImpl> rows = new List<TranslationRowImpl>();

        private TagDefinition tagDef;

        /// <summary>
        /// Placeholder meta shared by all imported rows.
        /// </summary>
        RowMeta dummyMeta = new RowMeta(Guid.Empty, null, null, FormattedString.Empty, FormattedString.Empty, 0, 0);
        RowDecorationImpl dummyDecor = new RowDecorationImpl();
        private IProgressContext progressContext;

        #endregion
    }

    #endregion
}
