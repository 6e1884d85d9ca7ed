/*
 * Writes one reference document's bilingual rows, held in memory as DocumentRow records, into an
 * XLIFF stream through the XliffExportPolicyBase helpers. The caller drives it through the
 * IXliffExportPolicy members. OpenFileTag starts a file element and leaves it open for the caller
 * to close. WriteHeader and WritePreview each open a storage service from the CorpusProxy for the
 * same RefDocInfo. WriteRows emits one trans-unit per row, with progress and cancellation.
 * Skeleton and major-version requests throw, and the include flags ignore what is set.
 */
using System;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using System.Xml;
using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Languages;
using System.Globalization;
using RentaZo.Common.Activation;
using RentaZo.Common;
using Bridarix.Utils.Serialization;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// Exports a document reffile from the refdoc db to an xliff file as bilingual.
	/// </summary>
	class BilingualRefDocXliffExportPolicy : XliffExportPolicyBase, IXliffExportPolicy
	{
		/// <summary>
		/// Value of the file element's datatype attribute, marking the content as a bilingual
		/// reference document.
		/// </summary>
		internal const string _DataType = "x-mmq-BiLingRefDoc";

		protected RefDocInfo refDocInfo;

		/// <summary>
		/// Rows are written in array order; each row's Tag bytes are decoded into a BiLingRowTag
		/// for its id, labels, status, context, note and whitespace.
		/// </summary>
		protected DocumentRow[] rows;

		protected CorpusProxy corpusProxy;

		/// <summary>
		/// May be null; every use is guarded, so export also runs without progress reporting.
		/// </summary>
		private IProgressContext progressContext;

		internal BilingualRefDocXliffExportPolicy(RefDocInfo refDocInfo, DocumentRow[] documentRows, CorpusProxy corpusProxy, IProgressContext progressContext)
		{
			this.refDocInfo = refDocInfo;
			this.rows = documentRows;
			this.corpusProxy = corpusProxy;
			this.progressContext = progressContext;
		}

		#region IXliffExportPolicy Members

		public void OpenFileTag(XmlTextWriter xliff)
		{
			xliff.WriteStartElement("file");
			// The original attribute joins name and extension, e.g. name "manual" and extension
			// ".docx" give "manual.docx"; the import side splits it back with Path.
			xliff.WriteAttributeString("original", refDocInfo.Name + refDocInfo.OriginalExtension);
			xliff.WriteAttributeString("datatype", _DataType);

			// Stored three-letter codes become lowercase two-letter codes using the invariant
			// culture, so the output does not depend on the machine's culture.
			string lang2L = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(refDocInfo.SourceLangCode).ToLower(CultureInfo.InvariantCulture);
			xliff.WriteAttributeString("source-language", lang2L);
			// The target language is optional; without it the attribute is omitted.
			if (refDocInfo.TargetLangCode != null)
			{
				string target2L = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(refDocInfo.TargetLangCode).ToLower(CultureInfo.InvariantCulture);
				xliff.WriteAttributeString("target-language", target2L);
			}
		}

		public void WriteHeader(XmlTextWriter xliff)
		{
			using (var storageService = corpusProxy.GetDocumentStorageService(refDocInfo))
			{
				string previewFolder = storageService.GetPreviewFolder();
				// Preview counts as present only if the folder exists and holds at least one file
				// or subdirectory; an existing but empty folder yields false.
				bool hasPreviewNow = previewFolder != null && Directory.Exists(previewFolder) && (Directory.GetFiles(previewFolder).Length + Directory.GetDirectories(previewFolder).Length) != 0;

				// The storage service is still open here because the tag definition and external
				// preview info are read from it.
				WriteReferenceDocumentHeader(xliff, storageService.TagDefinition, storageService.ExternalPreviewInfo, this.refDocInfo.KeyWords, hasPreviewNow, ActivationHandler.GetMainProductVersion().ToString(), false, refDocInfo.Description);
			}
		}

		/// <summary>
		/// Returns the namespace the exporter uses.
		/// </summary>
		public string NamespaceURI
		{
			get { return "MQXliff-BiLingRefDoc"; }
		}

		public void WriteRows(XmlTextWriter xliff)
		{
			if (progressContext != null)
			{
				// Progress is counted in rows, so MaxProgress equals the row count.
				this.progressContext.MaxProgress = rows.Length;
				this.progressContext.CurrentProgress = 0;
			}

			for (int j = 0; j < rows.Length; ++j)
			{
				if (progressContext != null)
				{
					// Row j is reported before it is written, so the last value set is Length - 1;
					// cancellation stops before the next row, and the rows already written stay in
					// the output.
					this.progressContext.CurrentProgress = j;

					if (this.progressContext.IsCancelled)
						return;
				}

				writeRow(xliff, j);
			}
		}

		private void writeRow(XmlTextWriter xliff, int i)
		{
			DocumentRow docRow = rows[i];

			xliff.WriteStartElement("trans-unit");

			// Decodes the row's tag bytes; the trans-unit id is the decoded RowID, which the
			// import side parses back as a Guid.
			BiLingRowTag tag = new BiLingRowTag(new ByteBuffer(docRow.Tag, docRow.Tag.Length));
			xliff.WriteAttributeString("id", tag.RowID.ToString());
			string modifuser;
			DateTime changedate;
			// Picks the latest of the tag, source and target change times, together with the user
			// tied to it.
			GetRowChangeData(out modifuser, out changedate, docRow, tag);
			if (!string.IsNullOrEmpty(modifuser)) xliff.WriteAttributeString("mq:modifyingusername", docRow.TagModifUser); //to maintain xliff validity, don't change to tag

			// DateTime.MinValue means no change time was found, so the attribute is left out; the
			// importer also defaults to MinValue when it is absent.
			if (changedate != DateTime.MinValue)
			{
				xliff.WriteStartAttribute("mq:lastmodificationtime");
				xliff.WriteValue(changedate);
				xliff.WriteEndAttribute();
			}
			// firstlabel and lastlabel are always written; the import side throws if either is
			// missing.
			xliff.WriteStartAttribute("mq:firstlabel");
			xliff.WriteValue(tag.FirstStructuralTagLabel);
			xliff.WriteEndAttribute();
			xliff.WriteStartAttribute("mq:lastlabel");
			xliff.WriteValue(tag.LastStructuralTagLabel);
			xliff.WriteEndAttribute();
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
				// Any status outside the three known values aborts the export with
				// ArgumentOutOfRangeException.
				default:
					throw new ArgumentOutOfRangeException();
			}

			xliff.WriteWhitespace("\r\n");
			xliff.WriteStartElement("source");

			// One id holder is shared by source and target; TargetUnderProcessing switches it
			// before the target segment is written.
			XliffExportIdHolder idHolder = new XliffExportIdHolder();
			WriteToXliff(docRow.SourceSegment, xliff, idHolder, docRow.SourceSegment.FinalITags.ToList(), null);
			xliff.WriteEndElement();
			xliff.WriteWhitespace("\r\n");
			xliff.WriteStartElement("target");
			idHolder.TargetUnderProcessing();
			WriteToXliff(docRow.TargetSegment, xliff, idHolder, docRow.TargetSegment.FinalITags.ToList(), null);
			xliff.WriteEndElement();
			xliff.WriteWhitespace("\r\n");

			// The context is written whenever it is non-null, even if empty, while an empty
			// comment is skipped.
			if (tag.ContextID != null)
			{
				xliff.WriteStartElement("context-group");
				xliff.WriteStartElement("context");
				xliff.WriteAttributeString("context-type", "x-mmq-context");
				xliff.WriteString(tag.ContextID);
				xliff.WriteFullEndElement();
				xliff.WriteFullEndElement();
				xliff.WriteWhitespace("\r\n");
			}

			if (!string.IsNullOrEmpty(tag.Comment))
			{
				xliff.WriteStartElement("note");
				xliff.WriteString(tag.Comment);
				xliff.WriteFullEndElement();
				xliff.WriteWhitespace("\r\n");
			}

			// Leading and trailing whitespace go into their own space-preserving elements, each
			// with a fresh id holder and no tag list.
			if (tag.StartingWhitespaces.Length > 0)
			{
				xliff.WriteStartElement("mq:startingws");
				xliff.WriteAttributeString("xml:space", "preserve");
				WriteToXliff((SegmentText)tag.StartingWhitespaces, xliff, new XliffExportIdHolder(), null, null);
				xliff.WriteEndElement();
				xliff.WriteString("\r\n");
			}
			if (tag.EndingWhitespaces.Length > 0)
			{
				xliff.WriteStartElement("mq:endingws");
				xliff.WriteAttributeString("xml:space", "preserve");
				WriteToXliff((SegmentText)tag.EndingWhitespaces, xliff, new XliffExportIdHolder(), null, null);
				xliff.WriteEndElement();
				xliff.WriteString("\r\n");
			}

			xliff.WriteFullEndElement();
			xliff.WriteWhitespace("\r\n");
		}

		/// <summary>
		/// Starts from the tag's time and user and replaces both whenever a segment time is
		/// strictly later, so ties keep the earlier candidate. Example: tag 10:00, target 10:02 and
		/// source 10:05 first give 10:02, then 10:05 with the source user, and the final target
		/// check fails.
		/// </summary>
		private void GetRowChangeData(out string modifuser, out DateTime changeDate, DocumentRow row, BiLingRowTag t)
		{
			changeDate = t.LastChanged;
			modifuser = t.UserName;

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

		public void WriteSkeleton(XmlTextWriter xml)
		{
			throw new Exception("Ref docs do not have skeleton.");
		}

		/// <summary>
		/// Writes the preview files to the output xliff.
		/// </summary>
		public void WritePreview(XmlTextWriter xml)
		{
			using (var storageService = corpusProxy.GetDocumentStorageService(refDocInfo))
			{
				string previewFolder = storageService.GetPreviewFolder();
				// Unlike the check in WriteHeader, an existing but empty folder is still passed on
				// here.
				if (previewFolder != null && Directory.Exists(previewFolder))
				{
					WriteDirectoryAsBase64(xml, previewFolder);
				}
			}
		}

		/// <summary>
		/// Zero major versions are reported, and GetPolicyForMajorVersion always throws.
		/// </summary>
		public int AvailableMajorVersions
		{
			get { return 0; }
		}

		public IXliffExportPolicy GetPolicyForMajorVersion(int vernum)
		{
			throw new Exception("Refdocs dont have major versions.");
		}

		/// <summary>
		/// The setter discards the value.
		/// </summary>
		public bool IncludeSkeleton
		{
			set { /*nothing*/ }
		}

		public bool IncludePreview
		{
			set { /*nothing*/ }
		}

		public bool ExportMinorVersionStore
		{
			set { /*nothing*/ }
		}

		#endregion
	}
}
