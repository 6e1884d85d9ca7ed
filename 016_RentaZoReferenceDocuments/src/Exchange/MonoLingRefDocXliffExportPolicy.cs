using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info, as 193's policy interfaces take it
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Serialization; // ByteBuffer
using RentaZo.CoreStructures; // the rows' segments and their XLIFF writer


namespace RentaZo.ReferenceDocuments.Exchange
{
	/// <summary>
	/// Writes a single-language reference document: each row becomes a trans-unit that holds only a
	/// source, with no target.
	/// </summary>
	internal class MonoLingRefDocXliffExportPolicy : ExportPolicyBase, IExportPolicy
	{
		internal const string _NamespaceURI			= "MQXliff-MonoLingRefDoc";
		internal const string _DataType				= "x-mmq-MonoLingRefDoc";

		protected RefDocInfo refDocInfo;
		protected DocumentRow[] rows;
		protected CorpusManager.CorpusProxy corpusProxy;
		protected StepGlobalProgressDelegate stepGlobalProgress;

		internal MonoLingRefDocXliffExportPolicy(RefDocInfo refDocInfo,
			DocumentRow[] rows, StepGlobalProgressDelegate stepGlobalProgressDelegate,
			CorpusManager.CorpusProxy corpusProxy)
		{
			this.refDocInfo = refDocInfo;
			this.rows = rows;
			this.stepGlobalProgress = stepGlobalProgressDelegate;
			this.corpusProxy = corpusProxy;
		}

		#region IExportPolicy Members
		public bool IsCancelled(ProgressForm progressForm)
		{
			return false;
		}

		public void UpdatePolicyData(IDocumentInfo di, RentaZo.Project.BiLingualExportOption biLingualExportOption, string workingDir, ProgressForm progressForm)
		{
		}

		public void OpenFileTag(XmlTextWriter xliff)
		{
			xliff.WriteStartElement("file");
			// The original file name is rebuilt from the document name plus its original
			// extension.
			xliff.WriteAttributeString("original", this.refDocInfo.Name + this.refDocInfo.OriginalExtension);
			xliff.WriteAttributeString("datatype", _DataType);
			// The ISO code is mapped to the product's own code and lowercased with the invariant
			// culture, so the result does not depend on the current locale.
			string sourceCode = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(this.refDocInfo.SourceLangCode).ToLower(System.Globalization.CultureInfo.InvariantCulture);
			xliff.WriteAttributeString("source-language", sourceCode);
		}


		public void WriteHeader(XmlTextWriter xliff, ref long usedProgress)
		{
			// The storage service is disposed once the header is written, and the preview folder
			// and filter config are read only while it is open.
			using(IDocumentStorageService dss = this.corpusProxy.GetDocumentStorageService(this.refDocInfo)) {
				string previewFolder = dss.GetPreviewFolder( );
				this.WriteReferenceDocumentHeader(xliff, previewFolder, this.refDocInfo.KeyWords, null); // the storage service keeps no filter config now (its TagDefinition/ExternalPreviewInfo are the newer header's)
			}
		}


		/// <summary>
		/// 1. Checks if the given name does not violate Windows naming rules
		/// 2. Converts the unicode name to its ANSI form (used only, if the ANSI name and 
		///		the unicode name are not the same
		/// </summary>
		public string ConvertToANSIString(string name)
		{
			return ExportPolicyBase.ConvertToANSIString(name);
		}


		public void CleanUpFiles(List<string> usedFiles)
		{
		}

		public int RowCount
		{
			get
			{
				// Row ids written by WriteRow run from 1 to this count.
				return this.rows.Length;
			}
		}

		public string NamespaceURI
		{
			get
			{
				return _NamespaceURI;
			}
		}

		public void WriteRow(System.Xml.XmlTextWriter xliff, int i)
		{
			this.stepGlobalProgress();
			DocumentRow row = this.rows[i];

			xliff.WriteStartElement("trans-unit");
			// Ids are 1-based: the row at index 0 is written as id "1".
			xliff.WriteAttributeString("id", (i + 1).ToString());
			// The row tag is decoded only to test for a user name and a comment; the written user
			// and time come from the row itself.
			MonoLingRowTag monoRow = new MonoLingRowTag(new ByteBuffer(row.Tag, row.Tag.Length));

			if(!string.IsNullOrEmpty(monoRow.UserName))
			{
				xliff.WriteAttributeString("mq:modifyingusername", row.TagModifUser);
			}

			DateTime lastChanged = monoRow.LastChanged;
			xliff.WriteStartAttribute("mq:lastmodificationtime");
			xliff.WriteValue(row.TagModifTime);
			xliff.WriteEndAttribute();
			xliff.WriteWhitespace("\r\n");

			xliff.WriteStartElement("source");

			// The segment part is the row's structural label (the row tag holds it now, where the older
			// segment ended with a SegmentPart tag).
			xliff.WriteAttributeString("mq:segpart", monoRow.LastStructuralTagLabel.ToString());
			XliffExportPolicyBase.WriteToXliff(row.SourceSegment, xliff, new XliffExportIdHolder(), new List<InlineTag>(row.SourceSegment.FinalITags));
			xliff.WriteEndElement(); // source
			xliff.WriteWhitespace("\r\n");
			// A note element is written only when the decoded tag holds a non-empty comment.
			if(!string.IsNullOrEmpty(monoRow.Comment))
			{
				xliff.WriteStartElement("note");
				xliff.WriteString(monoRow.Comment);
				xliff.WriteFullEndElement();	// note			
			}

			xliff.WriteFullEndElement(); // trans-unit
			xliff.WriteWhitespace("\r\n");
		}
		#endregion
	}
}
