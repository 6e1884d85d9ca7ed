using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Migration.Document;
using LanguageData = RentaZo.Languages.LanguageData;

namespace RentaZo.Migration
{
	/// <summary>
	/// Reads one file section of a version-5 bilingual XLIFF (tool "MQ" of Bridarix, namespace "MQXliff", or the
	/// older "x-mmq-" attributes) into a legacy document, for Version5BilingualXliffImporter. Written from that caller
	/// (no part holds it): the header's skeleton (an internal-file: a zip of the document record .xml, the binary
	/// document data .mtd, the skeleton .mrd/.med/.ied and the preview files ending in .preview) gives DocumentInfo
	/// with its Document; the skeleton files go to SkeletonsFolder, the preview files to PreviewFolder; the rows
	/// (trans-units) then give the document's source, target and status collections, and with ImportVersionHistory
	/// the rows' minor versions (historical-units) give RowHistories and the header's version infos MajorVersionInfo.
	/// </summary>
	internal class LegacyTranslationDocXliffImportPolicy : LegacyXliffImportPolicyBase, LegacyIXliffImportPolicy
	{
		private const string mqNamespace = LegacyBilingXliffImporter.RentazoXliffNamespaceURI;

		private string original;
		private string sourceLang;
		private string targetLang;
		private string exportPath;
		private bool isAbstract;
		private bool hasHistory;
		private DocumentConverterConfigurationBase filterConfig;
		private string docNameByImport;

		private LegacySegmentCollection source;
		private LegacySegmentCollection target;
		private LegacyTranslationStatusCollection statuses;
		private List<List<LegacyTranslationRowData>> rowHistories;

		/// <summary>The folder the skeleton files of the document are written to.</summary>
		public string SkeletonsFolder { get; set; }

		/// <summary>The folder the preview files of the document are written to.</summary>
		public string PreviewFolder { get; set; }

		/// <summary>Whether the rows' minor versions and the document's version infos are read.</summary>
		public bool ImportVersionHistory { get; set; }

		/// <summary>The record of the imported document, with its Document, after FinishFile.</summary>
		public LegacyTranslationDocInfo DocumentInfo { get; private set; }

		/// <summary>
		/// One list a row (in row order), the row itself first, then its older minor versions as the file holds them;
		/// null when the file holds no history or ImportVersionHistory is off.
		/// </summary>
		public List<List<LegacyTranslationRowData>> RowHistories
		{
			get { return rowHistories; }
		}

		/// <summary>The document's current major version with its minor versions, when the file holds them.</summary>
		public MajorVersionInfo MajorVersionInfo { get; private set; }

		public bool SkipCurrentDoc { get; set; }

		public Guid DocumentGuid { get; set; }

		public string DocNameByImport
		{
			get { return docNameByImport; }
		}

		public string CurrentDocName
		{
			get { return docNameByImport ?? Path.GetFileName(original); }
		}

		public RentaZoVersion CreatorToolVersion { get; private set; }

		public void ResetBeforeNewFileImport()
		{
			original = null;
			sourceLang = null;
			targetLang = null;
			exportPath = null;
			isAbstract = false;
			hasHistory = false;
			filterConfig = null;
			docNameByImport = null;
			source = null;
			target = null;
			statuses = null;
			rowHistories = null;
			DocumentInfo = null;
			MajorVersionInfo = null;
			CreatorToolVersion = null;
			SkipCurrentDoc = false;
			DocumentGuid = Guid.Empty;
		}

		/// <summary>
		/// The file element: its original path, languages (three-letter codes) and document id.
		/// </summary>
		public void ReadFileOpenLegacyTag(XmlTextReader xliff)
		{
			if (xliff.MoveToAttribute("original"))
				original = xliff.Value;
			if (xliff.MoveToAttribute("source-language"))
				sourceLang = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(xliff.Value);
			if (xliff.MoveToAttribute("target-language"))
				targetLang = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(xliff.Value);
			if (xliff.MoveToAttribute("id") || xliff.MoveToAttribute("id", mqNamespace))
				DocumentGuid = new Guid(xliff.Value);
			xliff.MoveToElement();
		}

		/// <summary>
		/// The header: the skeleton, the tool version, and the document information (export path, abstract flag,
		/// history flag and version infos, filter configuration). Leaves the reader before the body.
		/// </summary>
		public void ReadHeader(XmlTextReader xliff)
		{
			while (!xliff.EOF && !(xliff.NodeType == XmlNodeType.EndElement && xliff.Name == "header") && xliff.Name != "body")
			{
				if (xliff.NodeType != XmlNodeType.Element)
				{
					xliff.Read();
					continue;
				}

				switch (xliff.LocalName)
				{
					case "internal-file":
						readSkeleton(xliff);
						break;
					case "tool":
						if (xliff.MoveToAttribute("tool-version"))
							CreatorToolVersion = new RentaZoVersion(xliff.Value);
						xliff.MoveToElement();
						xliff.Read();
						break;
					case "x-mmq-export-path":
					case "export-path":
						exportPath = xliff.ReadString();
						break;
					case "x-mmq-docinformation":
					case "docinformation":
						isAbstract = getAttribute(xliff, "isabstract") != null;
						hasHistory = getAttribute(xliff, "hashistory") == "true";
						xliff.MoveToElement();
						xliff.Read();
						break;
					case "versioninfos":
						if (ImportVersionHistory && hasHistory)
							readVersionInfos(xliff);
						else
							xliff.Skip();
						break;
					case "filterinformation":
						filterConfig = CreateFilterConfig(xliff.ReadElementContentAsString());
						break;
					default:
						xliff.Read();
						break;
				}
			}
		}

		public void StartBodyImport()
		{
			source = new LegacySegmentCollection();
			target = new LegacySegmentCollection();
			statuses = new LegacyTranslationStatusCollection();
			if (ImportVersionHistory && hasHistory)
				rowHistories = new List<List<LegacyTranslationRowData>>();
		}

		/// <summary>
		/// One trans-unit; leaves the reader on its end tag, where the importer looks for it.
		/// </summary>
		public void ReadRow(XmlTextReader xliff)
		{
			List<LegacyTranslationRowData> history;
			LegacyTranslationRowData row = readUnit(xliff, "trans-unit", out history);

			source.Add(row.SourceSegment);
			target.Add(row.TargetSegment);
			statuses.Add(row.Status);

			if (rowHistories != null)
			{
				history.Insert(0, row);
				rowHistories.Add(history);
			}
		}

		/// <summary>
		/// Puts the rows read into the document (made anew when the skeleton held no document data) and completes
		/// its record.
		/// </summary>
		public void FinishFile()
		{
			LegacyTranslationDocInfo info = DocumentInfo ?? new LegacyTranslationDocInfo();
			if (info.Name == null)
				info.Name = Path.GetFileName(original);
			if (info.DocumentGuid == Guid.Empty)
				info.DocumentGuid = DocumentGuid;
			if (info.documentLanguagePair == null)
				info.documentLanguagePair = new LegacyDocumentInfo.__DocInfoLanguagePairForXmlSerialization(sourceLang, targetLang);
			if (info.SourceFilePath == null)
				info.SourceFilePath = original;
			if (exportPath != null)
				info.ExportPath = exportPath;
			if (isAbstract)
				info.IsAbstractDocument = true;

			if (info.Document == null)
			{
				info.Document = new LegacyTranslationDocument();
				info.Document.Data = new LegacyTranslationDocData();
				info.Document.Data.DocumentGuid = info.DocumentGuid;
			}

			LegacyTranslationDocData data = info.Document.Data;
			if (data.TargetLangCode == null)
				data.TargetLangCode = targetLang;
			if (filterConfig != null)
				data.commonConfiguration = filterConfig;
			if (source != null)
			{
				data._source = source;
				data._target = target;
				data._translationStatusCollection = statuses;
			}

			DocumentInfo = info;
		}

		#region Implementation

		/// <summary>
		/// The attribute by its older "x-mmq-" name or in the MQXliff namespace; null when neither is there.
		/// </summary>
		private static string getAttribute(XmlTextReader xliff, string name)
		{
			string value = xliff.GetAttribute("x-mmq-" + name);
			return value ?? xliff.GetAttribute(name, mqNamespace);
		}

		/// <summary>
		/// The skeleton's zip: the record, the document data, the skeleton and the preview files.
		/// </summary>
		private void readSkeleton(XmlTextReader xliff)
		{
			MemoryStream zipped = new MemoryStream();
			byte[] buffer = new byte[65536];
			int count;
			while ((count = xliff.ReadBase64(buffer, 0, buffer.Length)) > 0)
				zipped.Write(buffer, 0, count);
			zipped.Position = 0;

			using (ZipInputStream zip = new ZipInputStream(zipped))
			{
				ZipEntry entry;
				while ((entry = zip.GetNextEntry()) != null)
				{
					if (entry.IsDirectory)
						continue;

					string name = ConvertToUTF8String(entry.Name);
					string ext = Path.GetExtension(name).ToLower(CultureInfo.InvariantCulture);
					if (ext == ".xml")
					{
						using (MemoryStream ms = copyEntry(zip))
						{
							LegacyTranslationDocInfo read = (LegacyTranslationDocInfo)SerializationHelper.DeserializeXMLFromMemory(typeof(LegacyTranslationDocInfo), ms);
							if (DocumentInfo != null)
								read.Document = DocumentInfo.Document;
							DocumentInfo = read;
							if (DocumentInfo.DocumentGuid == Guid.Empty)
								DocumentInfo.DocumentGuid = DocumentGuid;
							docNameByImport = DocumentInfo.Name;
						}
					}
					else if (ext == ".mtd")
					{
						if (DocumentInfo == null)
							DocumentInfo = new LegacyTranslationDocInfo { DocumentGuid = DocumentGuid };
						using (MemoryStream ms = copyEntry(zip))
						{
							DocumentInfo.Document = new LegacyTranslationDocument();
							DocumentInfo.Document.DeserializeDataFromStream(ms);
						}
						if (DocumentInfo.DocumentGuid != Guid.Empty)
							DocumentInfo.Document.Data.SetGuidOnFromPre40MigrationAndValidate(DocumentInfo.DocumentGuid);
					}
					else if (ext == ".preview")
					{
						if (PreviewFolder != null)
							writeEntry(zip, PreviewFolder, name.Substring(0, name.Length - ".preview".Length));
					}
					else if (SkeletonsFolder != null)
						writeEntry(zip, SkeletonsFolder, name);
				}
			}
		}

		private static MemoryStream copyEntry(ZipInputStream zip)
		{
			MemoryStream ms = new MemoryStream();
			IOHelper.CopyStreamToStream(zip, ms);
			ms.Position = 0;
			return ms;
		}

		private static void writeEntry(ZipInputStream zip, string folder, string name)
		{
			// An entry whose name leads outside the folder is skipped.
			string path = Path.GetFullPath(Path.Combine(folder, name));
			if (!Document.MbdImporter.IsInsideFolder(folder, path))
				return;
			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
			using (FileStream fs = File.Create(path))
				IOHelper.CopyStreamToStream(zip, fs);
		}

		/// <summary>
		/// The version infos: the major version number and its minor versions, the first of which starts it.
		/// </summary>
		private void readVersionInfos(XmlTextReader xliff)
		{
			MajorVersionInfo = new MajorVersionInfo();
			string major = getAttribute(xliff, "majorversion");
			if (major != null)
				MajorVersionInfo.MajorVersion = int.Parse(major, CultureInfo.InvariantCulture);

			using (XmlReader infos = xliff.ReadSubtree())
			{
				bool first = true;
				while (infos.Read())
				{
					if (infos.NodeType != XmlNodeType.Element || infos.LocalName != "minorversioninfo")
						continue;

					MinorVersionCreateParams p = new MinorVersionCreateParams();
					p.Comment = infos.GetAttribute("comment", mqNamespace);
					p.CreatorUser = infos.GetAttribute("creatoruser", mqNamespace);
					p.Tag = infos.GetAttribute("tag", mqNamespace);
					p.CreatedThroughView = infos.GetAttribute("createdthroughview", mqNamespace) == "true";
					MinorCreationReason reason;
					string reasonName = infos.GetAttribute("createreason", mqNamespace);
					p.CreateReason = reasonName != null && Enum.TryParse(reasonName, out reason) ? reason : MinorCreationReason.Unknown;
					string time = infos.GetAttribute("creationtime", mqNamespace);
					if (time != null)
						p.Time = new TimeStamp(uint.Parse(time, CultureInfo.InvariantCulture));

					if (first)
						MajorVersionInfo.RestartMinorVersionHistory(p);
					else
						MajorVersionInfo.AddMinorVersion(p);
					first = false;
				}
			}
			xliff.Read();
		}

		/// <summary>
		/// A trans-unit or historical-unit: its status attributes, source and target, context and note, and (for a
		/// trans-unit) its minor versions. Leaves the reader on the unit's end tag.
		/// </summary>
		private LegacyTranslationRowData readUnit(XmlTextReader xliff, string unitName, out List<LegacyTranslationRowData> history)
		{
			history = new List<LegacyTranslationRowData>();
			LegacySegment s = new LegacySegment();
			LegacySegment t = new LegacySegment();
			LegacyTranslationSegmentStatus ts = readStatus(xliff);

			string segmentGuid = getAttribute(xliff, "segmentguid");
			if (segmentGuid != null)
			{
				s.Id = new Guid(segmentGuid);
				t.Id = s.Id;
			}
			string minorVersionStart = getAttribute(xliff, "minorversionstart");
			if (minorVersionStart != null)
				s.LastSavedMinorVersion = uint.Parse(minorVersionStart, CultureInfo.InvariantCulture);
			if (getAttribute(xliff, "nosplitjoin") == "true")
			{
				s.NoSplitJoin = true;
				t.NoSplitJoin = true;
			}
			xliff.MoveToElement();

			if (!xliff.IsEmptyElement)
			{
				string segPart = "";
				bool hasFollowingObject = false;
				xliff.Read();
				while (!xliff.EOF && !(xliff.NodeType == XmlNodeType.EndElement && xliff.LocalName == unitName))
				{
					if (xliff.NodeType != XmlNodeType.Element)
					{
						xliff.Read();
						continue;
					}

					switch (xliff.LocalName)
					{
						case "source":
							segPart = getAttribute(xliff, "segpart") ?? "";
							hasFollowingObject = getAttribute(xliff, "hasfollowingobject") != null;
							ReadSegment(xliff, s, true);
							addSegmentPart(s, segPart, hasFollowingObject);
							break;
						case "target":
							ReadSegment(xliff, t, false);
							addSegmentPart(t, segPart, false);
							break;
						case "context-group":
							readContext(xliff, s);
							break;
						case "note":
							ts.Note = xliff.ReadElementContentAsString();
							break;
						case "minorversions":
							readMinorVersions(xliff, history);
							break;
						default:
							xliff.Skip();
							break;
					}
				}
			}

			s.CreateStartingWSFromActualText();
			s.CreateEndingWSFromActualText();
			t.CreateStartingWSFromActualText();
			t.CreateEndingWSFromActualText();
			t.LastSavedMinorVersion = s.LastSavedMinorVersion;
			return new LegacyTranslationRowData(s, t, ts);
		}

		/// <summary>
		/// The row's status: its state (the legacy names, or the later ones mapped onto them), proofread, match rate,
		/// lock, repetition and propagation, fragment match, last change and length limit.
		/// </summary>
		private LegacyTranslationSegmentStatus readStatus(XmlTextReader xliff)
		{
			LegacyTranslationSegmentStatus ts = new LegacyTranslationSegmentStatus();

			string state = getAttribute(xliff, "status");
			LegacyTranslationState legacyState;
			if (state == null)
				ts.TranslationState = LegacyTranslationState.Empty;
			else if (Enum.TryParse(state, out legacyState))
				ts.TranslationState = legacyState;
			else
			{
				switch (state)
				{
					case "PreTranslated":
					case "AssembledFromFragments":
						ts.TranslationState = LegacyTranslationState.AutomaticallyConfirmed;
						ts.FragmentAssembledMatch = state == "AssembledFromFragments";
						break;
					case "PartiallyEdited":
					case "AutoSplit":
					case "AutoJoined":
						ts.TranslationState = LegacyTranslationState.Draft;
						break;
					default:
						ts.TranslationState = LegacyTranslationState.Empty;
						break;
				}
			}

			ts.ProofRead = getAttribute(xliff, "segmentproofread") != null;
			ts.Repetition = getAttribute(xliff, "rep") != null;
			ts.Propagated = getAttribute(xliff, "propagated") != null;
			if (getAttribute(xliff, "fragmentassembledmatch") != null)
				ts.FragmentAssembledMatch = true;

			string percent = getAttribute(xliff, "percent");
			if (percent != null)
				ts.MatchRate = int.Parse(percent, CultureInfo.InvariantCulture);

			ts.Locked = xliff.GetAttribute("translate") == "no" || getAttribute(xliff, "locked") != null;

			string lastChanged = getAttribute(xliff, "lastchangedtimestamp");
			if (lastChanged != null)
				ts.LastModifiedTime = new LegacyTimeStamp(DateTime.Parse(lastChanged, CultureInfo.InvariantCulture).ToUniversalTime());

			string maxLength = getAttribute(xliff, "maxlengthchars");
			if (maxLength != null)
				ts.MaxLengthChars = int.Parse(maxLength, CultureInfo.InvariantCulture);

			return ts;
		}

		/// <summary>
		/// The closing segment part of a segment (its id, and on the source whether an object follows it).
		/// </summary>
		private static void addSegmentPart(LegacySegment s, string partId, bool hasFollowingObject)
		{
			LegacySegmentPart sp = new LegacySegmentPart(partId);
			sp.HasFollowingObject = hasFollowingObject;
			sp.pos = s.Text.Length;
			s.Tags.Add(sp);
			s.ClearTagBuffers();
		}

		/// <summary>
		/// The row's matching context (a context of type x-mmq-context).
		/// </summary>
		private static void readContext(XmlTextReader xliff, LegacySegment s)
		{
			using (XmlReader group = xliff.ReadSubtree())
			{
				while (group.Read())
				{
					if (group.NodeType == XmlNodeType.Element && group.LocalName == "context" && group.GetAttribute("context-type") == "x-mmq-context")
						s.Context = group.ReadElementContentAsString();
				}
			}
			xliff.Read();
		}

		/// <summary>
		/// The row's older minor versions, each a historical-unit, into history (skipped unless history is imported).
		/// </summary>
		private void readMinorVersions(XmlTextReader xliff, List<LegacyTranslationRowData> history)
		{
			if (rowHistories == null || xliff.IsEmptyElement)
			{
				xliff.Skip();
				return;
			}

			xliff.Read();
			while (!xliff.EOF && !(xliff.NodeType == XmlNodeType.EndElement && xliff.LocalName == "minorversions"))
			{
				if (xliff.NodeType == XmlNodeType.Element && xliff.LocalName == "historical-unit")
				{
					List<LegacyTranslationRowData> unused;
					history.Add(readUnit(xliff, "historical-unit", out unused));
				}
				xliff.Read();
			}
			xliff.Read();
		}

		#endregion
	}
}
