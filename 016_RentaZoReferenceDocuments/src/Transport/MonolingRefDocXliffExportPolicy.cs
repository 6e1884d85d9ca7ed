/*
 * Writes one monolingual reference document from a corpus as an XLIFF file section. OpenFileTag
 * writes the file element's attributes; WriteHeader and WritePreview each open a document storage
 * service through the corpus proxy to get the tag definition and the preview folder. WriteRows
 * emits one trans-unit per document row, decoding each row's tag bytes for its id, labels,
 * context, note and edge whitespace. Skeletons and major versions are not supported, and the three
 * include/export switches ignore their values.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;

using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using System.IO;
using RentaZo.Common;
using Bridarix.Utils;
using System.Globalization;
using RentaZo.Common.Activation;
using RentaZo.Networking.Common;
using RentaZo.Languages;

namespace RentaZo.ReferenceDocuments.Transport
{
	internal class MonolingRefDocXliffExportPolicy : XliffExportPolicyBase, IXliffExportPolicy
	{
		#region Constants
		/// <summary>
		/// Written as the file element's datatype attribute to mark the section as a monolingual
		/// reference document.
		/// </summary>
		internal const string _DataType = "x-mmq-MonoLingRefDoc";
		#endregion

		#region Protected fields
		/// <summary>
		/// The info of the monoling refdoc to be exported.
		/// </summary>
		protected RefDocInfo refDocInfo;
		/// <summary>
		/// The rows of the document being exported.
		/// </summary>
		protected DocumentRow [] rows;
		/// <summary>
		/// Corpus proxy.
		/// </summary>
		protected CorpusProxy corpusProxy;
		#endregion

		#region Private fields
		private IProgressContext progressContext;
		#endregion

		#region Constructor
		/// <summary>
		/// Prepare a monoling refdoc export policy.
		/// </summary>
		internal MonolingRefDocXliffExportPolicy(RefDocInfo refDocInfo, DocumentRow [] documentRows, CorpusProxy corpusProxy, IProgressContext progressContext)
		{
			this.refDocInfo = refDocInfo;
			this.rows = documentRows;
			this.corpusProxy = corpusProxy;
			this.progressContext = progressContext;
		}
		#endregion

		#region IXliffExportPolicy Members

		/// <summary>
		/// Open the file element and write its attributes.
		/// </summary>
		/// <param name="xliff">Xml writer</param>
		public void OpenFileTag(XmlTextWriter xliff)
		{
			xliff.WriteStartElement("file");
			// The document name with its stored extension appended, e.g. Name "Manual" and
			// OriginalExtension ".docx" give "Manual.docx".
			xliff.WriteAttributeString("original", refDocInfo.Name + refDocInfo.OriginalExtension);
			xliff.WriteAttributeString("datatype", _DataType);
			// The stored three-letter code is converted to its two-letter form and lowercased with
			// the invariant culture, so the output does not depend on the machine's culture.
			string source = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(refDocInfo.SourceLangCode).ToLower(CultureInfo.InvariantCulture);
			xliff.WriteAttributeString("source-language", source);
		}

		public void WriteHeader(XmlTextWriter xliff)
		{
			using (IDocumentStorageService service = corpusProxy.GetDocumentStorageService(refDocInfo))
			{
				string previewfolder = service.GetPreviewFolder();
				// The preview flag is true only when the preview folder is non-null, exists and
				// holds at least one file or subdirectory; an existing but empty folder gives
				// false.
				base.WriteReferenceDocumentHeader(xliff, 
					service.TagDefinition, 
					service.ExternalPreviewInfo, 
					refDocInfo.KeyWords, 
					(previewfolder != null) && Directory.Exists(previewfolder) && ((Directory.GetFiles(previewfolder).Length + Directory.GetDirectories(previewfolder).Length) > 0),
					ActivationHandler.GetMainProductVersion().ToString(),
					false,
					refDocInfo.Description);
			}
		}

		public string NamespaceURI
		{
			// Matches the value that ImportReferenceDocsHelper.IsSupportedFileFormat maps to
			// RefDocType.Monolingual.
			get { return "MQXliff-MonoLingRefDoc"; }
		}

		public void WriteRows(XmlTextWriter xliff)
		{
			// Progress reporting is optional; with a null context, every row is written with no
			// cancellation check.
			if (progressContext != null)
			{
				progressContext.MaxProgress = rows.Length;
				progressContext.CurrentProgress = 0;
			}
			for (int i = 0; i < rows.Length; ++i)
			{
				if (progressContext != null)
				{
					// Progress is set to the index before the row is written, so it peaks at
					// rows.Length - 1. On cancellation the method returns and the remaining rows
					// are not written.
					progressContext.CurrentProgress = i;
					if (progressContext.IsCancelled)
						return;
				}
				writeRow(xliff, i);
			}
		}

		private void writeRow(XmlTextWriter xliff, int i)
		{
			DocumentRow dr = rows[i];
			xliff.WriteStartElement("trans-unit");
			MonoLingRowTag tag = new MonoLingRowTag(new ByteBuffer(dr.Tag, dr.Tag.Length));
			xliff.WriteAttributeString("id", tag.RowID.ToString());

			// Determine the last modification date and the user who made it.
			string modifuser;
			DateTime changeDate;
			// Example: tag LastChanged 10:00, target edit 11:00 and source edit 10:30 give 11:00
			// with the target user, because 10:30 is not later than the current best.
			GetRowChangeData(out modifuser, out changeDate, dr, tag);
			if (!String.IsNullOrEmpty(modifuser))
				xliff.WriteAttributeString("mq:modifyingusername", modifuser);
			// DateTime.MinValue means no recorded change, so the timestamp attribute is omitted;
			// an empty user name is omitted separately.
			if (changeDate > DateTime.MinValue)
			{
				xliff.WriteStartAttribute("mq:lastmodificationtime");
				xliff.WriteValue(changeDate);
				xliff.WriteEndAttribute();
			}
			xliff.WriteStartAttribute("mq:firstlabel");
			xliff.WriteValue(tag.FirstStructuralTagLabel);
			xliff.WriteEndAttribute();
			xliff.WriteStartAttribute("mq:lastlabel");
			xliff.WriteValue(tag.LastStructuralTagLabel);
			xliff.WriteEndAttribute();
			xliff.WriteWhitespace("\r\n");

			xliff.WriteStartElement("source");
			// The inline tag list is a new list built from FinalITags, so the segment's own
			// collection is not the one passed in.
			WriteToXliff(dr.SourceSegment, xliff, new XliffExportIdHolder(), new List<InlineTag>(dr.SourceSegment.FinalITags));
			xliff.WriteEndElement();
			xliff.WriteWhitespace("\r\n");

			// Only a null ContextID suppresses the context group; an empty string still produces
			// an empty context element.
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
			if (!String.IsNullOrEmpty(tag.Comment))
			{
				xliff.WriteStartElement("note");
				xliff.WriteString(tag.Comment);
				xliff.WriteFullEndElement();
				xliff.WriteWhitespace("\r\n");
			}
			if (tag.StartingWhitespaces.Length > 0)
			{
				xliff.WriteStartElement("mq:startingws");
				// xml:space="preserve" keeps this whitespace-only content from being normalized by
				// readers.
				xliff.WriteAttributeString("space", "http://www.w3.org/XML/1998/namespace", "preserve");
				WriteToXliff(tag.StartingWhitespaces, xliff, new XliffExportIdHolder(), null);
				xliff.WriteEndElement();
				xliff.WriteString("\r\n");
			}
			if (tag.EndingWhitespaces.Length > 0)
			{
				xliff.WriteStartElement("mq:endingws");
				xliff.WriteAttributeString("space", "http://www.w3.org/XML/1998/namespace", "preserve");
				WriteToXliff(tag.EndingWhitespaces, xliff, new XliffExportIdHolder(), null);
				xliff.WriteEndElement();
				xliff.WriteString("\r\n");
			}

			xliff.WriteFullEndElement();
			xliff.WriteWhitespace("\r\n");
		}

		/// <summary>
		/// Starts from the tag's own change time and user, and replaces both with the row's target
		/// or source modification data whenever that time is strictly later; ties keep the value
		/// already chosen.
		/// </summary>
		private void GetRowChangeData(out string modifuser, out DateTime changeDate, DocumentRow row, MonoLingRowTag t)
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
			// Always throws; reference documents are exported without a skeleton section.
			throw new Exception("Ref docs do not have skeleton.");
		}

		public void WritePreview(XmlTextWriter xml)
		{
			using (IDocumentStorageService service = corpusProxy.GetDocumentStorageService(refDocInfo))
			{
				string previewfolder = service.GetPreviewFolder();
				if (previewfolder != null && Directory.Exists(previewfolder))
					WriteDirectoryAsBase64(xml, previewfolder);
			}
		}

		public int AvailableMajorVersions
		{
			// Reports zero major versions, in line with GetPolicyForMajorVersion throwing for any
			// number.
			get { return 0; }
		}

		public IXliffExportPolicy GetPolicyForMajorVersion(int vernum)
		{
			throw new Exception("Refdocs dont have major versions.");
		}

		public bool IncludeSkeleton
		{
			// We ignore this. Refdocs don't have skeletons.
			set { }
		}

		public bool IncludePreview
		{
			// We ignore this. Refdocs always have preview.
			set  {}
		}

		public bool ExportMinorVersionStore
		{
			// We ignore this. Refdocs never have minor versions.
			set {}
		}
		
		#endregion
	}
}
