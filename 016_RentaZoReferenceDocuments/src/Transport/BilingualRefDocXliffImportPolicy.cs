/*
 * Reads a bilingual reference document back from XLIFF into memory without writing to the
 * database, following the layout the bilingual export writes. ReadFileTag and ReadHeader fill an
 * ImportAspect with the name, extension, three-letter language codes, keywords and description,
 * and also set the tag definition and external preview info. ReadRows then walks the trans-unit
 * elements, and each one adds a BiLingRowTag to the aspect's Tags and a TranslationRowImpl to Rows
 * at the same index. The caller collects Aspect and Rows afterwards to build the document.
 * ReadHeader has to run before ReadRows, since segments are parsed with the tag definition it
 * sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverterFramework;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// This implementation of <see cref="IXliffImportPolicy"/> imports the rows, but writes nothing
	/// back to the DB.
	/// </summary>
	public class BilingualRefDocXliffImportPolicy : XliffImportPolicyBase, IXliffImportPolicy
	{
		/// <summary>
		/// This is the object we are going to fill. The caller will use it to construct the actual document.
		/// </summary>
		public class ImportAspect
		{
			/// <summary>
			/// Name of the document.
			/// </summary>
			public string Name;

			/// <summary>
			/// The original extension.
			/// </summary>
			public string OriginalExtension;

			/// <summary>
			/// Source and target language codes
			/// </summary>
			public string SourceLangCode, TargetLangCode;

			/// <summary>
			/// Keywords for the doc.
			/// </summary>
			public List<string> Keywords = new List<string>();

			/// <summary>
			/// We're filling the tags in for each row as we're reading the doc.
			/// </summary>
			public List<BiLingRowTag> Tags = new List<BiLingRowTag>();

			/// <summary>
			/// Starts empty rather than null and is overwritten by ReadHeader through a ref
			/// argument.
			/// </summary>
			public string Description = "";
		}

		/// <summary>
		/// Set by ReadHeader and used to parse source and target segments; it stays null if
		/// ReadHeader is never called.
		/// </summary>
		private TagDefinition tagDef;

		private IProgressContext progressContext;

		/// <summary>
		/// Created once per instance and only ever added to, so one policy object collects one
		/// import.
		/// </summary>
		private ImportAspect aspect = new ImportAspect();

		private List<TranslationRowImpl> rows = new List<TranslationRowImpl>();

		/// <summary>
		/// Placeholder metadata with an empty Guid and empty strings, shared by every imported row.
		/// </summary>
		private RowMeta dummyMeta = new RowMeta(Guid.Empty, null, null, FormattedString.Empty, FormattedString.Empty, 0, 0);

		private RowDecorationImpl dummyDecor = new RowDecorationImpl();

		public BilingualRefDocXliffImportPolicy(IProgressContext progressContext = null)
		{
			this.progressContext = progressContext;
		}

		#region IXliffImportPolicy Members

		public void ReadFileTag(XmlTextReader orig)
		{
			orig.MoveToAttribute("original");
			// Name and extension are split back out of original, e.g. "manual.docx" gives "manual"
			// and ".docx".
			this.aspect.Name = Path.GetFileNameWithoutExtension(orig.Value);
			this.aspect.OriginalExtension = Path.GetExtension(orig.Value);
			orig.MoveToAttribute("source-language");
			this.aspect.SourceLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(orig.Value);
			// target-language is optional; without it TargetLangCode stays null.
			if (orig.MoveToAttribute("target-language"))
			{
				this.aspect.TargetLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(orig.Value);
			}
		}

		public void ReadHeader(XmlTextReader orig)
		{
			bool dummyHasPreview = false;
			// The header's preview flag goes into a local and is dropped; external preview info
			// lands in the base-class field that ExternalPreviewInfo returns.
			ReadReferenceDocumentHeader(orig, ref tagDef, ref aspect.Keywords, ref dummyHasPreview, ref externalPreviewInfo, ref aspect.Description);
		}

		public Guid BirthId
		{
			get { return Guid.Empty; }
		}

		public string SourceLangCode
		{
			get { return this.aspect.SourceLangCode; }
		}

		public string TargetLangCode
		{
			get { return this.aspect.TargetLangCode; }
		}

		public object Aspect
		{
			get { return this.aspect; }
		}

		public bool NoSplitJoin
		{
			get { return false; }
		}

		public string DocumentName
		{
			get { return null; }
		}

		public Guid LangIndependentGroupId
		{
			get { return Guid.Empty; }
		}

		public Guid MultiDocGroupId
		{
			get { return Guid.Empty; }
		}

		public TagDefinition TagDefinition
		{
			get { return tagDef; }
		}

		public override ExternalPreviewInfo ExternalPreviewInfo
		{
			get { return externalPreviewInfo; }
		}

		/// <summary>
		/// Gets the namespace URI that the implementation works with.
		/// </summary>
		protected override string NamespaceURI
		{
			get { return "MQXliff-BiLingRefDoc"; }
		}

		/// <summary>
		/// Reads the rows from the given xliff.
		/// </summary>
		public void ReadRows(XmlTextReader xliff, string endTagName, Stream progressStream)
		{
			// Scans until EOF or a node named endTagName; ReadRow gets the reader on each
			// trans-unit start element, and other nodes are skipped one Read at a time.
			while (!xliff.EOF && xliff.Name != endTagName)
			{
				if (xliff.LocalName == "trans-unit" && xliff.NodeType == XmlNodeType.Element)
				{
					if (progressContext != null)
					{
						// Progress is the byte position of progressStream, so it must be non-null
						// whenever a progress context is set; on cancellation the rows read so far
						// stay collected.
						this.progressContext.CurrentProgress = (int) progressStream.Position;

						if (this.progressContext.IsCancelled)
							return;
					}

					ReadRow(xliff);
				}
				else
				{
					xliff.Read();
				}
			}
		}

		private void ReadRow(XmlTextReader xliff)
		{
			if (!xliff.MoveToAttribute("id"))
				throw new Exception("Row id is missing.");

			// The id must be Guid text or the Guid constructor throws; the raw text is also kept
			// in transUnitId for segment parsing.
			Guid rowId = new Guid(xliff.Value);
			this.transUnitId = xliff.Value;

			string modifuser = null;
			if (xliff.MoveToAttribute("modifyingusername", "MQXliff-BiLingRefDoc"))
				modifuser = xliff.Value;

			DateTime lastChange = DateTime.MinValue;
			// A missing time stays DateTime.MinValue; a present one is parsed and converted to
			// UTC.
			if (xliff.MoveToAttribute("lastmodificationtime", "MQXliff-BiLingRefDoc"))
				lastChange = DateTime.Parse(xliff.Value).ToUniversalTime();

			if (!xliff.MoveToAttribute("firstlabel", "MQXliff-BiLingRefDoc"))
				throw new Exception("firstlabel is missing.");
			// int.Parse throws on a label that is not an integer.
			int firstLabel = int.Parse(xliff.Value);

			if (!xliff.MoveToAttribute("lastlabel", "MQXliff-BiLingRefDoc"))
				throw new Exception("lastlabel is missing.");
			int lastLabel = int.Parse(xliff.Value);

			if (!xliff.MoveToAttribute("status", "MQXliff-BiLingRefDoc"))
				throw new Exception("status is missing.");
			// A status string other than the three known names leaves the NotConfirmed default
			// instead of failing.
			BiLingRowStatusValues status = BiLingRowStatusValues.NotConfirmed;
			switch(xliff.Value)
			{
				case "NotConfirmed":
					status = BiLingRowStatusValues.NotConfirmed;
					break;
				case "Confirmed":
					status = BiLingRowStatusValues.Confirmed;
					break;
				case "Proofread":
					status = BiLingRowStatusValues.Proofread;
					break;
			}

			// Source and target are found by name; an empty element leaves Segment.Empty,
			// otherwise ReadStartElement enters it before the base-class parser reads its content
			// with the tag definition.
			xliff.ReadToFollowing("source");
			Segment sourceSeg = Segment.Empty;
			if (!xliff.IsEmptyElement)
			{
				xliff.ReadStartElement("source");
				sourceSeg = ReadSegmentFromXliff(xliff, "source", this.transUnitId, this.tagDef, true, null, false).Segment;
			}

			xliff.ReadToFollowing("target");
			Segment targetSeg = Segment.Empty;
			if (!xliff.IsEmptyElement)
			{
				xliff.ReadStartElement("target");
				targetSeg = ReadSegmentFromXliff(xliff, "target", this.transUnitId, this.tagDef, true, null, false).Segment;
			}

			string comment = null;
			string context = null;

			FormattedString startingWS = FormattedString.Empty;
			FormattedString endingWS = FormattedString.Empty;

			// Walks the rest of the trans-unit until the next node named trans-unit, which is also
			// its closing tag, or EOF; the Read at the end of each pass moves on from the node
			// just handled.
			while (!xliff.EOF && xliff.LocalName != "trans-unit")
			{
				if (xliff.LocalName == "note")
				{
					if (!xliff.IsEmptyElement)
					{
						comment = xliff.ReadElementContentAsString();
					}
					else
					{
						// An empty note gives an empty comment, unlike a missing note, which
						// leaves it null.
						comment = "";
					}
				}
				else if (xliff.LocalName == "context-group" && !xliff.IsEmptyElement)
				{
					// -> read until a context node is found
					xliff.Read();
					// Moves to the first context element or to the group's end tag; a group
					// without a context leaves context null, and after a context is read the loop
					// below advances to the group's end tag.
					while(xliff.LocalName != "context" && xliff.LocalName != "context-group")
					{
						xliff.Read();
					}
					if(xliff.LocalName == "context")
					{
						if (!xliff.IsEmptyElement)
						{
							context = xliff.ReadElementContentAsString();
						}
						else
						{
							context = "";
						}
						while (xliff.LocalName != "context-group")
						{
							xliff.Read();
						}
					}
				}
				else if (xliff.LocalName == "startingws" && !xliff.IsEmptyElement)
				{
					xliff.ReadStartElement("startingws", "MQXliff-BiLingRefDoc");

					// Whitespace is parsed without a tag definition, and only its FinalText is
					// kept.
					startingWS = ReadSegmentFromXliff(xliff, "startingws", this.transUnitId, null, false, null, false).Segment.FinalText;
				}
				else if (xliff.LocalName == "endingws" && !xliff.IsEmptyElement)
				{
					xliff.ReadStartElement("endingws", "MQXliff-BiLingRefDoc");

					endingWS = ReadSegmentFromXliff(xliff, "endingws", this.transUnitId, null, false, null, false).Segment.FinalText;
				}
				else if (xliff.LocalName == "trans-unit")
					break;
				xliff.Read();
			}

			// The tag and the row are appended together, which keeps Tags and Rows aligned by
			// index.
			BiLingRowTag tag = new BiLingRowTag(rowId, comment, context, lastChange, modifuser, status, firstLabel, lastLabel, startingWS, endingWS);

			this.aspect.Tags.Add(tag);
			this.rows.Add(new TranslationRowImpl(sourceSeg, targetSeg, dummyMeta, dummyDecor));
		}

		public IEnumerable<TranslationRowImpl> Rows
		{
			get { return this.rows; }
		}

		public void ReadSkeleton(XmlTextReader xliff, string skeletonDir)
		{
			throw new NotSupportedException();
		}

		public bool ReadPreview(XmlTextReader xliff, string previewDir)
		{
			// Any exception from extracting or from cache invalidation is swallowed and reported
			// as false.
			try
			{
				ExtractDirectoryFromBase64(xliff, previewDir);
				// Runs only after extraction has succeeded.
				InvalidatePreviewCaches(previewDir);

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public RentaZo.CoreStructures.Versioning.MajorVersionInfo MajorVersionInfo
		{
			get { return null; }
		}

		public List<VersioningAspect.RowHistoryData> RowHistory
		{
			get { return null; }
		}

		public LQAModel LQAModel
		{
			get { return null; }
		}

		#endregion
	}
}
