/*
 * Reads an XLIFF file into a monolingual reference document. Each trans-unit adds its source
 * segment to rows and its metadata to aspect.Tags. ReadFileTag fills in the name, extension and
 * source language. ReadHeader fills in tagDef, keywords, preview info and description, and it must
 * run before ReadRows because source segments are parsed with tagDef. Many members return fixed
 * empty values: there is no target language, no group ids, no versioning, no row history and no
 * LQA data.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverterFramework;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Utils.Zip;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ReferenceDocuments.Transport {
/// <summary>
/// Import policy for XLIFF files to be stored in monolingual reference documents.
/// </summary>
public class MonolingRefDocXliffImportPolicy : XliffImportPolicyBase, IXliffImportPolicy {

	public class ImportAspect {
		public string Name;
		public string OriginalExtension;
		public string SourceLangCode;

		public List<string> Keywords       = new List<string>();
		public List<MonoLingRowTag> Tags   = new List<MonoLingRowTag>();
		public string Description          = "";
	}
	private TagDefinition                  tagDef;
	private ImportAspect                   aspect = new ImportAspect();

	private IProgressContext               progressContext;

	private List<TranslationRowImpl>       rows = new List<TranslationRowImpl>();
	/// <summary>
	/// This single RowMeta instance is shared by every imported row.
	/// </summary>
	private RowMeta                        dummyMeta = new RowMeta(Guid.Empty, null, null,
												FormattedString.Empty, FormattedString.Empty, 0, 0);
	private RowDecorationImpl              dummyDecor = new RowDecorationImpl();

	public MonolingRefDocXliffImportPolicy(IProgressContext progressContext = null) {
		this.progressContext = progressContext;
	}

	/// <summary>
	/// For example, original "docs/report.docx" gives Name "report" and OriginalExtension ".docx".
	/// The two-letter source-language code is stored as a three-letter code.
	/// </summary>
	public void ReadFileTag(System.Xml.XmlTextReader orig) {
		orig.MoveToAttribute("original");
		this.aspect.Name = Path.GetFileNameWithoutExtension(orig.Value);
		this.aspect.OriginalExtension = Path.GetExtension(orig.Value);

		orig.MoveToAttribute("source-language");
		this.aspect.SourceLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(orig.Value);
	}

	public void ReadHeader(System.Xml.XmlTextReader orig) {
		bool noSplitJoin = false;
		// The header's noSplitJoin value is read into a local and then dropped; the NoSplitJoin
		// property always returns false.
		base.ReadReferenceDocumentHeader(orig, ref this.tagDef, ref this.aspect.Keywords, ref noSplitJoin,
			ref this.externalPreviewInfo, ref aspect.Description);
	}

	public Guid BirthId {
		get { return Guid.Empty; }
	}

	public string SourceLangCode {
		get { return this.aspect.SourceLangCode; }
	}

	public string TargetLangCode {
		get { return null; }
	}

	public object Aspect {
		get { return this.aspect; }
	}

	public bool NoSplitJoin {
		get { return false; }
	}

	public string DocumentName {
		get { return null; }
	}

	public Guid LangIndependentGroupId {
		get { return Guid.Empty; }
	}

	public Guid MultiDocGroupId {
		get { return Guid.Empty; }
	}

	public TagDefinition TagDefinition {
		get { return tagDef; }
	}

	public override ExternalPreviewInfo ExternalPreviewInfo {
		get { return this.externalPreviewInfo; }
	}

	protected override string NamespaceURI {
		get { return "MQXliff-MonoLingRefDoc"; }
	}

	/// <summary>
	/// Advances until end of input or a node named endTagName. Before each trans-unit element it
	/// reports the stream position as progress. If the context is cancelled it returns early and
	/// keeps the rows read so far.
	/// </summary>
	public void ReadRows(System.Xml.XmlTextReader xliff, string endTagName, Stream progressStream) {
		while (!xliff.EOF && xliff.Name != endTagName) {
			if (xliff.LocalName == "trans-unit" && xliff.NodeType == System.Xml.XmlNodeType.Element) {
				if (progressContext != null) {
					progressContext.CurrentProgress = (int)progressStream.Position;
					if (progressContext.IsCancelled)
						return;
				}
				this.ReadRow(xliff);
			}
			else
				xliff.Read();
		}
	}

	/// <summary>
	/// The id must be a Guid string, otherwise the Guid constructor throws. The same text is also
	/// kept in transUnitId for the segment readers.
	/// </summary>
	private void ReadRow(System.Xml.XmlTextReader xliff) {
		if (!xliff.MoveToAttribute("id"))
			throw new Exception("Row id is missing.");
		Guid itemId = new Guid(xliff.Value);
		transUnitId = xliff.Value;

		string modifyingUser = null;
		if (xliff.MoveToAttribute("modifyingusername", "MQXliff-MonoLingRefDoc"))
			modifyingUser = xliff.Value;
		// A missing timestamp leaves DateTime.MinValue. A present one is parsed and converted to
		// UTC.
		DateTime modificationTime = DateTime.MinValue;
		if (xliff.MoveToAttribute("lastmodificationtime", "MQXliff-MonoLingRefDoc"))
			modificationTime = DateTime.Parse(xliff.Value).ToUniversalTime();
		
		// Both labels are required and must parse as int, otherwise an exception ends the import.
		if (!xliff.MoveToAttribute("firstlabel", "MQXliff-MonoLingRefDoc"))
			throw new Exception("firstlabel is missing.");
		int firstLabel = int.Parse(xliff.Value);
		if (!xliff.MoveToAttribute("lastlabel", "MQXliff-MonoLingRefDoc"))
			throw new Exception("lastlabel is missing.");
		int lastLabel = int.Parse(xliff.Value);

		// A self-closing source element leaves the row with Segment.Empty.
		xliff.ReadToFollowing("source");
		Segment sourceSeg = Segment.Empty;
		if (!xliff.IsEmptyElement) {
			xliff.ReadStartElement("source");
			// Source text is parsed with the header's tagDef. The whitespace segments below pass
			// null instead.
			sourceSeg = ReadSegmentFromXliff(xliff, "source", this.transUnitId, this.tagDef, true, null, false).Segment;
		}

		string note = null;
		string context = null;
		FormattedString startingWs = FormattedString.Empty;
		FormattedString endingWs = FormattedString.Empty;
		// Scans the children after source and stops on a trans-unit node, the closing tag of
		// this unit or the start of the next, so the caller's loop picks up from there, or at the
		// end of input.
		while (!xliff.EOF) {
			// An empty note element yields "" while an absent one stays null, so the two cases
			// stay distinct in the tag.
			if (xliff.LocalName == "note") {
				if (!xliff.IsEmptyElement)
					note = xliff.ReadElementContentAsString();
				else
					note = "";
			}
			else if (xliff.LocalName == "context-group" && !xliff.IsEmptyElement) {
				// Steps into the group up to its first context or its closing tag. Only the first
				// context is kept, and the reader then skips ahead to the group's closing tag.
				xliff.Read();
				while (xliff.LocalName != "context" && xliff.LocalName != "context-group")
					xliff.Read();
				if (xliff.LocalName == "context") {
					if (!xliff.IsEmptyElement)
						context = xliff.ReadElementContentAsString();
					else
						context = "";
					while (xliff.LocalName != "context-group")
						xliff.Read();
				}
			}
			else if (xliff.LocalName == "startingws" && !xliff.IsEmptyElement) {
				xliff.ReadStartElement("startingws", NamespaceURI);
				startingWs = ReadSegmentFromXliff(xliff, "startingws", this.transUnitId, null, false, null, false).Segment.FinalText;
			}
			else if (xliff.LocalName == "endingws" && !xliff.IsEmptyElement) {
				xliff.ReadStartElement("endingws", NamespaceURI);
				endingWs = ReadSegmentFromXliff(xliff, "endingws", this.transUnitId, null, false, null, false).Segment.FinalText;
			}
			else if (xliff.LocalName == "trans-unit")
				break;
			// After the trans-unit break the reader sits on that node. If it is the unit's end
			// tag, the outer ReadRows loop reads past it; if it is the next unit's start, that
			// unit is read next.
			xliff.Read();
		}

		// The tag and the row are appended together, so the i-th entry of Tags describes the i-th
		// entry of Rows. The target segment is always empty.
		MonoLingRowTag tag = new MonoLingRowTag(itemId, note, context, modificationTime, modifyingUser,
			firstLabel, lastLabel, startingWs, endingWs);
		this.aspect.Tags.Add(tag);
		rows.Add(new TranslationRowImpl(sourceSeg, Segment.Empty,
			this.dummyMeta, this.dummyDecor));
	}

	public IEnumerable<TranslationRowImpl> Rows {
		get { return this.rows; }
	}

	public void ReadSkeleton(System.Xml.XmlTextReader xliff, string skeletonDir) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Extracts the preview directory stored in the XLIFF and invalidates the preview caches.
	/// </summary>
	public bool ReadPreview(System.Xml.XmlTextReader xliff, string previewDir) {
		// The caches are invalidated only after extraction finishes. Any exception from either
		// step is swallowed and reported as false.
		try {
			ExtractDirectoryFromBase64(xliff, previewDir);
			InvalidatePreviewCaches(previewDir);
			return true;
		}
		catch (Exception) {
			return false;
		}
	}

	public RentaZo.CoreStructures.Versioning.MajorVersionInfo MajorVersionInfo {
		get { return null; }
	}

	public List<VersioningAspect.RowHistoryData> RowHistory {
		get { return null; }
	}

	public LQAModel LQAModel {
		get { return null; }
	}
}
}
