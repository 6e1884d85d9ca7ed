using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.Project;
using RentaZo.ReferenceDocuments.Common;
using System.Xml;
using System;
using System.Globalization;
using RentaZo.ReferenceDocuments.CorpusManager;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info, as 193's policy interfaces take it
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType; // the link type the row tags hold
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Serialization; // ByteBuffer
using RentaZo.CoreStructures; // the rows' segments and their XLIFF writer

namespace RentaZo.ReferenceDocuments.Exchange
{
    /// <summary>
    /// Policy class that implements export in the old format.
    /// </summary>
    internal class AlignmentRefDocXliffExportPolicy: ExportPolicyBase, IExportPolicy
    {
        /// <summary>
        /// Namespace URI the caller uses for the mq-prefixed attributes and elements written by
        /// this policy.
        /// </summary>
        internal const string _NamespaceURI = "MQXliff-AlignmentRefDoc";
        internal const string _DataType = "x-mmq-AlignmentRefDoc";

        protected RefDocInfo refDocInfo = null;
        protected DocumentRow[] rows;
        protected CorpusProxy corpusProxy = null;
        protected StepGlobalProgressDelegate stepGlobalProgress = null;

        internal AlignmentRefDocXliffExportPolicy(RefDocInfo refDocInfo, DocumentRow[] rows, StepGlobalProgressDelegate stepGlobalProgressDelegate, CorpusProxy corpusProxy)
        {
            this.refDocInfo = refDocInfo;
            this.rows = rows;
            this.stepGlobalProgress = stepGlobalProgressDelegate;
            this.corpusProxy = corpusProxy;
        }

        #region IExportPolicy Members

        /// <summary>
        /// Returns if the current action was cancelled. 
        /// </summary>
        public bool IsCancelled(ProgressForm progressForm)
        {
            // This export cannot be cancelled; the progress form is never consulted.
            return false;
        }

        /// <summary>
        /// Updates the state of the policy object with new information before the ExportItem() call.
        /// Usually this method will prepare the policy object for current information, but not 
        /// export anything yet. The state will not be used or applied in any way by the caller 
        /// function.
        /// </summary>
        /// <param name="di">PMX packaged document info (always null here).</param>
        /// <param name="biLingualExportOption">Bilingual or monolingual export.</param>
        /// <param name="workingDir">Where the files are.</param>
        /// <param name="progressForm">Progress (to be ignored).</param>
        public void UpdatePolicyData(IDocumentInfo di, BiLingualExportOption biLingualExportOption, string workingDir, ProgressForm progressForm)
        {
        }

        /// <summary>
        /// Writes the opening XLIFF/FILE tag to the XLIFF file in the correct format.
        /// </summary>
        /// <param name="xliff">XmlTextWriter you have to write to.</param>
        public void OpenFileTag(XmlTextWriter xliff)
        {
            xliff.WriteStartElement("file");
            // The original attribute joins the name with the stored extension, for example
            // "Manual" and ".docx" give "Manual.docx".
            xliff.WriteAttributeString("original", refDocInfo.Name + refDocInfo.OriginalExtension);
            xliff.WriteAttributeString("datatype", _DataType);
            // Codes are mapped from ISO to the tool's own codes and lowercased with the invariant
            // culture so that the result does not depend on the machine's locale.
            string langCode = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(refDocInfo.SourceLangCode).ToLower(CultureInfo.InvariantCulture);
            xliff.WriteAttributeString("source-language", langCode);
            // The target-language attribute is written only when a target language is set; the
            // source language is always written.
            if (refDocInfo.TargetLangCode != null)
            {
                langCode = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(refDocInfo.TargetLangCode).ToLower(CultureInfo.InvariantCulture);
                xliff.WriteAttributeString("target-language", langCode);
            }
            xliff.WriteAttributeString("mq:finished", refDocInfo.FinishedAlignment ? "yes" : "no");
        }

        /// <summary>
        /// Writes the XLIFF header to the XLIFF file in the correct format.
        /// </summary>
        /// <param name="xliff">XmlTextWriter you have to write to.</param>
        /// <param name="usedProgress">Progress you must indicate that was used up in this function.</param>
        public void WriteHeader(XmlTextWriter xliff, ref long usedProgress)
        {
            xliff.WriteStartElement("header");
            xliff.WriteWhitespace("\r\n");
            xliff.WriteStartElement("tool");
            xliff.WriteAttributeString("tool-id", "MQ");
            xliff.WriteAttributeString("tool-name", "RentaZo");
            // The tool version is read from the activation handler on every header write.
            xliff.WriteAttributeString("tool-version", ActivationHandler.GetMainProductVersion().ToString());
            xliff.WriteAttributeString("tool-company", "Bridarix");
            xliff.WriteEndElement();//tool
            xliff.WriteWhitespace("\r\n");
            xliff.WriteStartElement("mq:keywords");
            // An empty mq:keywords element is still written when there are no keywords, because
            // WriteFullEndElement never collapses it to a self-closing tag.
            foreach (string keyword in refDocInfo.KeyWords)
            {
                xliff.WriteWhitespace("\r\n");
                xliff.WriteStartElement("mq:keyword");
                // xml:space="preserve" keeps leading and trailing spaces of a keyword when the
                // file is read back.
                xliff.WriteAttributeString("xml:space", "preserve");
                xliff.WriteString(keyword);
                xliff.WriteFullEndElement();//mq:keyword
            }
            xliff.WriteFullEndElement();//mq:keywords
            xliff.WriteWhitespace("\r\n");
            xliff.WriteFullEndElement();//header
        }

        /// <summary>
        /// Converts a text to ANSI and returns it as a file name usable in the current export situation. 
        /// There is no specific folder where the file will be placed, just a new file name 
        /// generated from the original name.
        /// </summary>
        /// <param name="name">Original name.</param>
        /// <returns>New name.</returns>
        public string ConvertToANSIString(string name)
        {
            return ExportPolicyBase.ConvertToANSIString(name);
        }

        /// <summary>
        /// Cleans up additional files used, temporary or not, if not in the <i>usedFiles</i> list.
        /// </summary>
        /// <param name="usedFiles">List of files used to generate the XLIFF.</param>
        public void CleanUpFiles(List<string> usedFiles)
        {
        }


        #endregion

        #region ICommandExportPolicy Members

        /// <summary>
        /// The number of units to export.
        /// </summary>
        public int RowCount { get { return rows.Length; } }

        /// <summary>
        /// <c>NamespaceURI</c> for the items or <c>null</c>.
        /// </summary>
        public string NamespaceURI { get { return _NamespaceURI; } }

        /// <summary>
        /// Writes a single row to the XLIFF file in the correct format.
        /// </summary>
        /// <param name="xliff">XmlTextWriter you have to write to.</param>
        /// <param name="i">Row index.</param>
        public void WriteRow(XmlTextWriter xliff, int i)
        {
            // Progress is stepped once per row, before anything is written, so the count stays
            // right even if writing the row throws.
            stepGlobalProgress();
            DocumentRow row = rows[i];

            xliff.WriteStartElement("trans-unit");
            // Trans-unit ids are one-based; row index 0 gets id "1".
            xliff.WriteAttributeString("id", (i + 1).ToString());
            // The alignment data is decoded from the raw row tag bytes, so a row with a null Tag
            // fails here.
            AlignmentRowTag rowTag = new AlignmentRowTag(new ByteBuffer(row.Tag, row.Tag.Length));
            if (!string.IsNullOrEmpty(rowTag.UserName))
                xliff.WriteAttributeString("mq:modifyingusername", row.TagModifUser);
            xliff.WriteStartAttribute("mq:lastmodificationtime");
            xliff.WriteValue(row.TagModifTime);
            xliff.WriteEndAttribute();
            if (rowTag.Type == AlignmentLinkType.Auto)
                xliff.WriteAttributeString("mq:confidence", rowTag.Confidence.ToString(CultureInfo.InvariantCulture));
            Guid g = new Guid();
            // A new Guid is all zeros, so this checks that a cross GUID is set, and only user
            // links get a crosspair attribute.
            if (g.CompareTo(rowTag.CrossGuid) != 0 && rowTag.Type == AlignmentLinkType.CrossLink) // the older User link: a link the user crossed
            {
                int crosspairIdx = this.FindCrossPairIdxForGuid(rowTag.CrossGuid);
                // Crosspair holds the one-based position of the matching row, in the same
                // numbering as the trans-unit ids.
                xliff.WriteAttributeString("mq:crosspair", (crosspairIdx+1).ToString());
            }
            string type;
            switch (rowTag.Type)
            {
                case AlignmentLinkType.Auto:
                    type = "Auto";
                    break;
                case AlignmentLinkType.CrossLink: // the older User link
                    type = "User";
                    break;
                case AlignmentLinkType.KeepOrderUser:
                    type = "KeepOrderUser";
                    break;
                default:
                    // Any link type added later must be given a name here, otherwise export stops
                    // at that row.
                    throw new ArgumentOutOfRangeException();
            }
            xliff.WriteAttributeString("mq:type", type);

            xliff.WriteWhitespace("\r\n");
            xliff.WriteStartElement("source");
            if(row.SourceSegment != null)
            {
                // The segment part is the side's structural label, which the row tag's meta holds
                // now (the older segment ended with a SegmentPart tag).
                if (rowTag.SourceMeta != null)
                    xliff.WriteAttributeString("mq:segpart", rowTag.SourceMeta.LastStructuralTagLabel.ToString());
                XliffExportPolicyBase.WriteToXliff(row.SourceSegment, xliff, new XliffExportIdHolder(), new List<InlineTag>(row.SourceSegment.FinalITags));
            }
            // Source and target elements are always written, and stay empty when the row has no
            // segment on that side.
            xliff.WriteFullEndElement();//source
            xliff.WriteWhitespace("\r\n");
            xliff.WriteStartElement("target");
            if(row.TargetSegment != null)
            {
                if (rowTag.TargetMeta != null)
                    xliff.WriteAttributeString("mq:segpart", rowTag.TargetMeta.LastStructuralTagLabel.ToString());
                XliffExportPolicyBase.WriteToXliff(row.TargetSegment, xliff, new XliffExportIdHolder(), new List<InlineTag>(row.TargetSegment.FinalITags));
            }
            xliff.WriteFullEndElement();//target
            xliff.WriteWhitespace("\r\n");
            xliff.WriteFullEndElement();//trans-unit
            xliff.WriteWhitespace("\r\n");
        }
        
        /// <summary>
        /// Linear search over all rows, so a document where many rows have cross GUIDs is exported
        /// in quadratic time.
        /// </summary>
        private int FindCrossPairIdxForGuid(Guid guid)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                // A row matches when the GUID equals the id of either its source or its target
                // side (the row ids its tag's meta holds); the first match wins.
                AlignmentRowTag tag = new AlignmentRowTag(new ByteBuffer(rows[i].Tag, rows[i].Tag.Length));
                if ((rows[i].SourceSegment != null && tag.SourceMeta != null && tag.SourceMeta.RowID.CompareTo(guid) == 0) ||
                    (rows[i].TargetSegment != null && tag.TargetMeta != null && tag.TargetMeta.RowID.CompareTo(guid) == 0))
                    return i;
            }
            // Although this should not happen, it has been observed.
            throw new ApplicationException("Crosspair not found for crossguid.");
        }

        #endregion
    }
}
