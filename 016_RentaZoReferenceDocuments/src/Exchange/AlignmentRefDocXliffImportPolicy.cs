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

namespace RentaZo.ReferenceDocuments.Exchange
{
	partial class AlignmentRefDocXliffImportPolicy : ImportPolicyBase, IImportPolicy	
	{
		private string fileName;
		private List<DocumentRow> rows = new List<DocumentRow>();
		private List<string> keywords = new List<string>();
		private CorpusInfo corpusInfo;
		private CorpusProxy corpusProxy;
		private string origFileName;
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

		public RentaZoVersion CreatorToolVersion { get { return ActivationHandler.Activator.GetMainProductVersion(true); } }

		public RentaZo.Common.Interfaces.IDocumentInfo DocumentInfo { get { return null; } }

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
            origFileName = Path.GetFileNameWithoutExtension(orig.Value);
            originalExtension = Path.GetExtension(orig.Value);
			orig.MoveToAttribute("source-language");
			sourceLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);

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
				finished = (orig.Value.ToLowerInvariant() == "yes" || orig.Value.ToLowerInvariant() == "true" || orig.Value.ToLowerInvariant() == "1");
			}
		}

		public void ReadRow(XmlTextReader orig)
		{
			orig.MoveToAttribute("id");
			uint id = uint.Parse(orig.Value)-1;
			string modifyingUsername = "";
			orig.MoveToAttribute("modifyingusername", "MQXliff-AlignmentRefDoc");

			modifyingUsername = orig.Value;
			orig.MoveToAttribute("lastmodificationtime", "MQXliff-AlignmentRefDoc");
			DateTime modifyingTime = DateTime.Parse(orig.Value);
			float confidence = 0f;
			if (orig.MoveToAttribute("confidence", "MQXliff-AlignmentRefDoc"))
			{
				confidence = float.Parse(orig.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
			}

			Guid crossGuid = Guid.Empty;
			if (orig.MoveToAttribute("crosspair", "MQXliff-AlignmentRefDoc"))
			{
				string str = crossGuid.ToString();
				str = str.Remove(str.Length-orig.Value.Length);
				int num = int.Parse(orig.Value);
				str = str + num.ToString() ;
				crossGuid = new Guid(str);
			}

			orig.MoveToAttribute("type", "MQXliff-AlignmentRefDoc");
			AlignmentLinkType alignmentType;
			switch (orig.Value)
			{
				case "Auto":
					alignmentType = AlignmentLinkType.AutomaticAligned;
					break;
				case "User":
					alignmentType = AlignmentLinkType.UserAligned;
					break;
				case "KeepOrderUser":
					alignmentType = AlignmentLinkType.KeepOrderUser;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			orig.ReadToFollowing("source");
			Segment source = null;
			if (orig.MoveToAttribute("segpart", "MQXliff-AlignmentRefDoc"))
			{
				string id2 = orig.Value;
				source = new Segment();
				ReadSegment(orig, source, true);
				if (source.Comment == null) source.Comment = "N/A";
				SegmentPart segid = new SegmentPart(id2);
				segid.HasFollowingObject = true;
				segid.pos = source.Text.Length;
				source.Tags.Add(segid);
				source.ClearTagBuffers();
				source.CheckSegmentHealth(true);
			}
			
			orig.ReadToFollowing("target");
			Segment target = null;
			if (orig.MoveToAttribute("segpart", "MQXliff-AlignmentRefDoc"))
			{
				string id2 = orig.Value;
				target = new Segment();
				ReadSegment(orig, target, false);
				if (target.Comment == null) target.Comment = "N/A";
				SegmentPart segid = new SegmentPart(id2);
				segid.HasFollowingObject = true;
				segid.pos = target.Text.Length;
				target.Tags.Add(segid);
				target.ClearTagBuffers();
				target.CheckSegmentHealth(true);
			}
			
			AlignmentRowTag newTag = new AlignmentRowTag();
			newTag.UserName = modifyingUsername;
			newTag.LastChanged = modifyingTime;
			newTag.Confidence = confidence;
			newTag.CrossGuid = crossGuid;
			newTag.Type = alignmentType;

			ByteBuffer tagData = new ByteBuffer(1);
			newTag.CompactSave(tagData);
			byte[] tagArray = new byte[tagData.Position];
			Array.Copy(tagData.GetRawBuffer(), 0, tagArray, 0, tagData.Position);

			DocumentRow currRow = new DocumentRow(id, source, target, tagArray, modifyingUsername, modifyingTime);
			rows.Add(currRow);
		}

		public void FinishFile()
		{
			CorpusProxy.IDocumentAdder adder = corpusProxy.GetDocumentAdder();

            RefDocInfo refDocInfo = new RefDocInfo();
			refDocInfo.KeyWords = new List<string>();
			refDocInfo.KeyWords.AddRange(keywords);
			refDocInfo.ModifiedAt = DateTime.Now;
			refDocInfo.MyCorpusInfo = corpusInfo;
			refDocInfo.Name = origFileName;
			refDocInfo.OriginalExtension = originalExtension;
			refDocInfo.SourceLangCode = sourceLanguage;
			refDocInfo.TargetLangCode = targetLanguage;
			refDocInfo.FinishedAlignment = finished;
			refDocInfo.DocType = RefDocType.Alignment;

			AlignmentDocument adoc = new AlignmentDocument(refDocInfo);
			UpdateCrossguidsBeforeFinish();
			adoc.BuildFromStorageData(rows.ToArray());
			adder.AddDocument(adoc);
		}

		private void UpdateCrossguidsBeforeFinish()
		{
			for (int i = 0; i < rows.Count;i++)
			{
				AlignmentRowTag rowTag = new AlignmentRowTag();
				rowTag.CompactLoad(new ByteBuffer(rows[i].Tag, rows[i].Tag.Length));
				if (rowTag.CrossGuid.CompareTo(Guid.Empty) != 0)
				{
					string tmpString = rowTag.CrossGuid.ToString();
					string crossGuid = tmpString.Substring(tmpString.LastIndexOf('-')+1);
					int idx = int.Parse(crossGuid) - 1;
					rowTag.CrossGuid = new Guid(rows[idx].SourceSegment != null ? rows[idx].SourceSegment.Id.ToString() : rows[idx].TargetSegment.Id.ToString());
					ByteBuffer tagData = new ByteBuffer(1);
					rowTag.CompactSave(tagData);
					byte[] tagArray = new byte[tagData.Position];
					Array.Copy(tagData.GetRawBuffer(), 0, tagArray, 0, tagData.Position);
					rows[i] = new DocumentRow(rows[i].RowIdx, rows[i].SourceSegment, rows[i].TargetSegment, tagArray, rows[i].TagModifUser, rows[i].TagModifTime);
				}
			}
		}
	}
}
