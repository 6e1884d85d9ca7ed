using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.DocConverterFramework;
using RentaZo.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Common.ResFx;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info, as 193's policy interfaces take it
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Serialization; // ByteBuffer
using RentaZo.CoreStructures; // the rows' segments and their XLIFF writer

namespace RentaZo.ReferenceDocuments.Exchange
{
	/// <summary>
	/// Policy to export one bilingual reference document.
	/// </summary>
	class BiLingRefDocXliffExportPolicy : ExportPolicyBase, IExportPolicy
	{
		internal const string _NamespaceURI = "MQXliff-BiLingRefDoc";
		internal const string _DataType = "x-mmq-BiLingRefDoc";
		#region Data
		protected RefDocInfo refDocInfo;
		protected DocumentRow[] rows;
		protected CorpusProxy corpusProxy;

		protected StepGlobalProgressDelegate stepGlobalProgress;

		#endregion Data

		#region Construction

		internal BiLingRefDocXliffExportPolicy(RefDocInfo refDocInfo, DocumentRow[] rows, StepGlobalProgressDelegate stepGlobalProgressDelegate, 
			CorpusProxy corpusProxy)
		{
			this.refDocInfo = refDocInfo;
			this.rows = rows;
			this.stepGlobalProgress = stepGlobalProgressDelegate;
			this.corpusProxy = corpusProxy;
		}

		#endregion Construction

		#region IExportPolicy Members

		public bool IsCancelled(ProgressForm progressForm)
		{
			return false;
		}

		public void UpdatePolicyData(IDocumentInfo di, BiLingualExportOption biLingualExportOption, string workingDir, ProgressForm progressForm)
		{
		}

		public void OpenFileTag(XmlTextWriter xliff)
		{
			// source and target language are now stored in source-lang and target-lang attributes in RD
			xliff.WriteStartElement("file");
			// The original attribute is the document name with its original extension appended.
			xliff.WriteAttributeString("original", refDocInfo.Name + refDocInfo.OriginalExtension);
			xliff.WriteAttributeString("datatype", _DataType);
			// Languages are written as lower-case non-ISO codes; the target language is left out
			// when TargetLangCode is null.
			string sourceLangNonIso = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(refDocInfo.SourceLangCode).ToLower(CultureInfo.InvariantCulture);
			xliff.WriteAttributeString("source-language", sourceLangNonIso);
			if (refDocInfo.TargetLangCode != null)
			{
				string targetLangNonIso = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(refDocInfo.TargetLangCode).ToLower(CultureInfo.InvariantCulture);
				xliff.WriteAttributeString("target-language", targetLangNonIso);
			}
		}

		public void WriteHeader(XmlTextWriter xliff, ref long usedProgress)
		{
			// WriteHeader
			// Global schema and header
			using (IDocumentStorageService ss = corpusProxy.GetDocumentStorageService(refDocInfo))
			{
				string previewFolder = ss.GetPreviewFolder();
				base.WriteReferenceDocumentHeader(xliff, previewFolder, refDocInfo.KeyWords, null); // the storage service keeps no filter config now (its TagDefinition/ExternalPreviewInfo are the newer header's)
			}
		}

        public string ConvertToANSIString(string name)
		{
			return ExportPolicyBase.ConvertToANSIString(name);
		}

		public void CleanUpFiles(List<string> usedFiles)
		{
		}

		public int RowCount
		{
			get { return this.rows.Length; }
		}

		public string NamespaceURI
		{
			get { return BiLingRefDocXliffExportPolicy._NamespaceURI; }
		}

		/// <summary>
		/// Writes this row (ith row of a document) into the trans-unit element.
		/// </summary>
		/// <param name="xliff">XLIFF exporter.</param>
		/// <param name="i">What to write.</param>
		public void WriteRow(XmlTextWriter xliff, int i)
		{
			stepGlobalProgress();

			DocumentRow row = rows[i];

			// <trans-unit id="nnn">
			// <source>
			//  pretranslated or new source
			// </source>
			// <target>
			//  translation of this source.
			// </target>
			// </trans-unit>

			xliff.WriteStartElement("trans-unit");
			// Trans-unit ids are 1-based row numbers, so row index 0 is written as id 1.
			int rowid = i + 1;
			xliff.WriteAttributeString("id", rowid.ToString());

			// The row tag bytes hold the status, user name, change time and comment read below.
			BiLingRowTag tag = new BiLingRowTag(new ByteBuffer(row.Tag, row.Tag.Length));
			if (!string.IsNullOrEmpty(tag.UserName))
			{
				// The check uses the user name in the decoded tag, but the value written is the
				// row's TagModifUser.
				xliff.WriteAttributeString("mq:modifyingusername", row.TagModifUser);
			}
			DateTime lastChange = tag.LastChanged;
			xliff.WriteStartAttribute("mq:lastmodificationtime");
			xliff.WriteValue(row.TagModifTime);
			xliff.WriteEndAttribute();

			// Any status other than the three mapped values aborts the export with
			// ArgumentOutOfRangeException.
			switch (tag.Status)
			{
				case BiLingRowStatusValues.NotConfirmed:
					xliff.WriteAttributeString("mq:status", "NotConfirmed");
					break;
				case BiLingRowStatusValues.Confirmed:
					xliff.WriteAttributeString("mq:status", "Confirmed");
					break;
				case BiLingRowStatusValues.Proofread:
					xliff.WriteAttributeString("mq:status", "Proofread");
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			xliff.WriteWhitespace("\r\n");
			// source
			xliff.WriteStartElement("source");
			// The segpart attribute is the row's structural label (the row tag holds it now, where the
			// older segment ended with a SegmentPart tag).
			xliff.WriteAttributeString("mq:segpart", tag.LastStructuralTagLabel.ToString());
			XliffExportPolicyBase.WriteToXliff(row.SourceSegment, xliff, new XliffExportIdHolder(), new List<InlineTag>(row.SourceSegment.FinalITags));
			xliff.WriteEndElement();
			xliff.WriteWhitespace("\r\n");
			// target
			xliff.WriteStartElement("target");
			xliff.WriteAttributeString("mq:segpart", tag.LastStructuralTagLabel.ToString());
			XliffExportPolicyBase.WriteToXliff(row.TargetSegment, xliff, new XliffExportIdHolder(), new List<InlineTag>(row.TargetSegment.FinalITags));
			xliff.WriteEndElement();
			xliff.WriteWhitespace("\r\n");
            // comment
            if (!string.IsNullOrEmpty(tag.Comment))
            {
                xliff.WriteStartElement("note");
                xliff.WriteString(tag.Comment);
                xliff.WriteFullEndElement();
            }

			xliff.WriteFullEndElement();
			xliff.WriteWhitespace("\r\n");
		}
		#endregion
	}
}
