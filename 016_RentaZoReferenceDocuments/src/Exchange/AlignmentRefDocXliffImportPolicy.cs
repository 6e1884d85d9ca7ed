/*
 * Imports an alignment reference document from its XLIFF export into a corpus. ReadHeader and
 * ReadFileOpenTag fill fields with keywords, name, extension, languages and the finished flag.
 * ReadRow turns each row element into a DocumentRow carrying a packed AlignmentRowTag. FinishFile
 * consumes all of that state, so it must run last: it resolves cross links between rows, builds
 * the document and hands it to the corpus's document adder. The remaining interface members return
 * fixed empty or null values.
 */
using System;
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.Activator.Common;
using RentaZo.Common.Utils;
using RentaZo.ReferenceDocuments.CorpusManager;
using System.IO;
using System.Globalization;
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType; // the link type the row tags hold
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Serialization; // ByteBuffer
using RentaZo.CoreStructures; // the rows' segments, their XLIFF reader and the row metas
using Segment = RentaZo.CoreStructures.Segment; // the segment the document rows hold
using System.Linq;

namespace RentaZo.ReferenceDocuments.Exchange
{
	partial class AlignmentRefDocXliffImportPolicy : ImportPolicyBase, IImportPolicy	
	{
		private string fileName;
		/// <summary>
		/// Rows in read order; UpdateCrossguidsBeforeFinish resolves a crosspair value N to
		/// rows[N-1], the Nth row read.
		/// </summary>
		private List<DocumentRow> rows = new List<DocumentRow>();
		private List<string> keywords = new List<string>();
		private CorpusInfo corpusInfo;
		private CorpusProxy corpusProxy;
		private string origFileName;
		/// <summary>
		/// Stays false when the file tag has no finished attribute.
		/// </summary>
		private bool finished;
        private string originalExtension;

		protected string sourceLanguage;
		protected string targetLanguage;

		public AlignmentRefDocXliffImportPolicy(string filename, CorpusInfo corpusInfo, CorpusProxy corpusProxy)
		{
			this.fileName = filename;
			this.corpusInfo = corpusInfo;
			this.corpusProxy = corpusProxy;
		}

		public string DocumentDirectory
		{
			get { return null; }
		}

		public bool SkipCurrentDoc { get { return false; } set { } }

		public void ResetBeforeNewFileImport()
		{

		}

		public List<Guid> DocumentGuidsToSkip { get { return new List<Guid>(); } }

		public Guid DocumentGuid { get { return Guid.Empty; } set { } }

		public string DocNameByImport { get { return ""; } }

		public string CurrentDocName { get { return ""; } }

		public IProgressListener ProgressListener { get { return null; } set { } }

		public List<String> SkeletalFiles { get { return new List<string>(); } }

		public RentaZoVersion CreatorToolVersion { get { return ActivationHandler.GetMainProductVersion(); } }

		public RentaZo.CoreStructures.IDocumentInfo DocumentInfo { get { return null; } }

		public string TempWorkingDirectory { get { return null; } set { } }

		public string WorkingDirectory { get { return null; } set { } }

		public void ReadHeader(XmlTextReader orig)
		{
            orig.ReadToFollowing("keywords", "MQXliff-AlignmentRefDoc");
			keywords = ReadKeyWords(orig);
		}

		public void ReadFileOpenTag(XmlTextReader orig)
		{
			orig.MoveToAttribute("original");
            // The original attribute gives both the document name and its extension, e.g.
            // "report.docx" becomes "report" and ".docx".
            origFileName = Path.GetFileNameWithoutExtension(orig.Value);
            originalExtension = Path.GetExtension(orig.Value);
			orig.MoveToAttribute("source-language");
			sourceLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);

			// The target language is optional and stays null when the attribute is absent.
			if (orig.MoveToAttribute("target-language"))
			{
                targetLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);
			}
			else
			{
				targetLanguage = null;
			}
			if (orig.MoveToAttribute("finished", "MQXliff-AlignmentRefDoc"))
			{
				// "yes", "true" or "1", in any letter case, mark the alignment finished; e.g.
				// "TRUE" gives true, "no" gives false.
				finished = (orig.Value.ToLowerInvariant() == "yes" || orig.Value.ToLowerInvariant() == "true" || orig.Value.ToLowerInvariant() == "1");
			}
		}

		public void StartBodyImport()
		{
			// Nothing to prepare: the rows are gathered by ReadRow and stored by FinishFile.
		}

		public void ReadRow(XmlTextReader orig)
		{
			orig.MoveToAttribute("id");
			// XLIFF row ids start at 1 while row indexes start at 0, so id "1" becomes row 0.
			uint id = uint.Parse(orig.Value)-1;
			string modifyingUsername = "";
			orig.MoveToAttribute("modifyingusername", "MQXliff-AlignmentRefDoc");

			modifyingUsername = orig.Value;
			orig.MoveToAttribute("lastmodificationtime", "MQXliff-AlignmentRefDoc");
			DateTime modifyingTime = DateTime.Parse(orig.Value);
			float confidence = 0f;
			if (orig.MoveToAttribute("confidence", "MQXliff-AlignmentRefDoc"))
			{
				// Invariant culture makes "0.75" parse the same on every system locale.
				confidence = float.Parse(orig.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
			}

			Guid crossGuid = Guid.Empty;
			if (orig.MoveToAttribute("crosspair", "MQXliff-AlignmentRefDoc"))
			{
				// The crosspair number is stored inside a Guid: the tail of the all-zero Guid
				// string is replaced by the number. E.g. "12" removes two characters and appends
				// "12", giving "00000000-0000-0000-0000-000000000012".
				string str = crossGuid.ToString();
				str = str.Remove(str.Length-orig.Value.Length);
				int num = int.Parse(orig.Value);
				str = str + num.ToString() ;
				crossGuid = new Guid(str);
			}

			orig.MoveToAttribute("type", "MQXliff-AlignmentRefDoc");
			AlignmentLinkType alignmentType;
			// The link type must be one of three names; "User" maps to CrossLink, and any other
			// value throws ArgumentOutOfRangeException and ends reading the row.
			switch (orig.Value)
			{
				case "Auto":
					alignmentType = AlignmentLinkType.Auto;
					break;
				case "User":
					alignmentType = AlignmentLinkType.CrossLink; // the older user link
					break;
				case "KeepOrderUser":
					alignmentType = AlignmentLinkType.KeepOrderUser;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			orig.ReadToFollowing("source");
			// A side with a segment part holds a segment; the part is its structural label, which the
			// side's row meta keeps now (the older segment ended with a SegmentPart tag and carried
			// the id that cross links name: the meta's row id).
			Segment source = null;
			RowMeta sourceMeta = null;
			// A side without a segpart attribute keeps both its segment and its meta null. A label
			// that is not a number becomes -1.
			if (orig.MoveToAttribute("segpart", "MQXliff-AlignmentRefDoc"))
			{
				int id2 = -1;
				id2 = int.TryParse(orig.Value, out int label) ? label : -1;
				source = BiLingRefDocXliffImportPolicy.readSegment(orig, "source", id);
				// Each side gets a fresh row Guid, and the label goes into both of the last two
				// arguments.
				sourceMeta = new RowMeta(Guid.NewGuid(), null, null, FormattedString.Empty, FormattedString.Empty, id2, id2);
			}
			
			orig.ReadToFollowing("target");
			Segment target = null;
			RowMeta targetMeta = null;
			if (orig.MoveToAttribute("segpart", "MQXliff-AlignmentRefDoc"))
			{
				int id2 = -1;
				id2 = int.TryParse(orig.Value, out int label) ? label : -1;
				target = BiLingRefDocXliffImportPolicy.readSegment(orig, "target", id);
				targetMeta = new RowMeta(Guid.NewGuid(), null, null, FormattedString.Empty, FormattedString.Empty, id2, id2);
			}
			
			AlignmentRowTag newTag = new AlignmentRowTag(sourceMeta, targetMeta, new List<int>(), new List<int>(), new List<RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo>(), new List<RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo>());
			newTag.UserName = modifyingUsername;
			newTag.LastChanged = modifyingTime;
			newTag.Confidence = confidence;
			newTag.CrossGuid = crossGuid;
			newTag.Type = alignmentType;

			// Only the first Position bytes are copied, so the stored tag holds just what
			// CompactSave wrote and not the unused rest of the raw buffer.
			ByteBuffer tagData = new ByteBuffer(1);
			newTag.CompactSave(tagData);
			byte[] tagArray = new byte[tagData.Position];
			Array.Copy(tagData.GetRawBuffer(), 0, tagArray, 0, tagData.Position);

			DocumentRow currRow = new DocumentRow(id, source, target, tagArray, modifyingUsername, modifyingTime);
			rows.Add(currRow);
		}

		public void FinishFile()
		{
			IDocumentAdder adder = corpusProxy.GetDocumentAdder();

            RefDocInfo refDocInfo = new RefDocInfo();
			refDocInfo.KeyWords = new List<string>();
			refDocInfo.KeyWords.AddRange(keywords);
			// The document's modification time is the import time, not any row's time.
			refDocInfo.ModifiedAt = DateTime.Now;
			refDocInfo.MyCorpusInfo = corpusInfo;
			refDocInfo.Name = origFileName;
			refDocInfo.OriginalExtension = originalExtension;
			refDocInfo.SourceLangCode = sourceLanguage;
			refDocInfo.TargetLangCode = targetLanguage;
			refDocInfo.FinishedAlignment = finished;
			refDocInfo.DocType = RefDocType.Alignment;

			// Cross links must be rewritten before the rows are wrapped into AlignmentDocumentRow
			// objects, because the wrapped list is built from the current rows.
			UpdateCrossguidsBeforeFinish();
			AlignmentDocumentCore adoc = new AlignmentDocumentCore(refDocInfo, rows.Select(row => new AlignmentDocumentRow(row)).ToList());
			adder.AddDocument(adoc);
			// Finish is called after the single document has been added.
			adder.Finish();
		}

		private void UpdateCrossguidsBeforeFinish()
		{
			for (int i = 0; i < rows.Count;i++)
			{
				// Each row's tag is decoded from its bytes; Guid.Empty means the row has no
				// crosspair.
				AlignmentRowTag rowTag = new AlignmentRowTag(new ByteBuffer(rows[i].Tag, rows[i].Tag.Length));
				if (rowTag.CrossGuid.CompareTo(Guid.Empty) != 0)
				{
					string tmpString = rowTag.CrossGuid.ToString();
					string crossGuid = tmpString.Substring(tmpString.LastIndexOf('-')+1);
					// Takes the digits after the last dash, e.g. "000000000012" gives 12 and so
					// index 11.
					int idx = int.Parse(crossGuid) - 1;
					AlignmentRowTag crossTag = new AlignmentRowTag(new ByteBuffer(rows[idx].Tag, rows[idx].Tag.Length));
					// The placeholder Guid is replaced by the partner's real row id. The partner's
					// source meta is used when it has a source segment, else its target meta.
					rowTag.CrossGuid = rows[idx].SourceSegment != null ? crossTag.SourceMeta.RowID : crossTag.TargetMeta.RowID;
					ByteBuffer tagData = new ByteBuffer(1);
					rowTag.CompactSave(tagData);
					byte[] tagArray = new byte[tagData.Position];
					Array.Copy(tagData.GetRawBuffer(), 0, tagArray, 0, tagData.Position);
					// The row is rebuilt with the new tag bytes, keeping all of its other fields.
					rows[i] = new DocumentRow(rows[i].RowIdx, rows[i].SourceSegment, rows[i].TargetSegment, tagArray, rows[i].TagModifUser, rows[i].TagModifTime);
				}
			}
		}
	}
}
