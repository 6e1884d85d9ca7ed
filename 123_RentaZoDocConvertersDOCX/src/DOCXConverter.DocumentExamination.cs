/*
 * Belongs to the DOCX converter and covers document examination plus the state its other parts
 * share. A static helper rewrites the package's content-types manifest so the main document part
 * carries the standard WordprocessingML main content type, then rezips the package over the
 * original file. ExamineFile first tries to read the file as a bilingual table DOCX, turning each
 * importer result into its own import task. If that attempt throws or the document is not
 * recognised, it falls back to generic examination. A nested logger records paragraph positions
 * while files are read and hands each one back exactly once while indications are written.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.DOCX.TableDocx;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Bridarix.Utils;
using RentaZo.Languages;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.DOCX
{
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary>
		/// Extracts the package into a fresh unique subfolder of the temp path and streams
		/// [Content_Types].xml through a reader and writer into memory, changing only one
		/// attribute. It then replaces the manifest on disk, deletes the source and compresses the
		/// folder back to the same file name.
		/// </summary>
		public static void ProcessCompatibilityPackResavedFile(string filename)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			string text = TempPathHelper.GetTempPathC();
			text = IOHelper.GetUniqueSubfolder(text, "oxcprs");
			fileSystem.Directory.CreateDirectory(text);
			bool sourceDeleted = false;
			try
			{
			ZipIOHelper.ExtractFile(filename, text);
			MemoryStream baseStream = new MemoryStream();
			// The writer wraps a memory stream and is never disposed, so the Flush below is what
			// pushes its buffered text into baseStream before it is read back.
			XmlTextWriter xmlTextWriter = new XmlTextWriter(new StreamWriter(baseStream));
			using (FileSystemStream stream = fileSystem.File.OpenRead(Path.Combine(text, "[Content_Types].xml")))
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(new StreamReader(stream)))
				{
					// A null resolver stops the reader from fetching external DTDs or entities
					// while the manifest is parsed.
					xmlTextReader.XmlResolver = null;
					// This positions the reader on the first node. After that, each pass of the
					// loop must advance it exactly once: the element branch calls Read itself, and
					// WriteNode advances on its own.
					xmlTextReader.Read();
					while (!xmlTextReader.EOF)
					{
						if (xmlTextReader.NodeType == XmlNodeType.Element)
						{
							bool flag = false;
							// Only an Override whose PartName is exactly "/word/document.xml" is
							// flagged. MoveToAttribute leaves the reader on the attribute, which
							// is why MoveToElement follows before the element name is read.
							if (xmlTextReader.LocalName == "Override" && xmlTextReader.MoveToAttribute("PartName") && xmlTextReader.Value == "/word/document.xml")
							{
								flag = true;
							}
							xmlTextReader.MoveToElement();
							xmlTextWriter.WriteStartElement(xmlTextReader.Name);
							while (xmlTextReader.MoveToNextAttribute())
							{
								// Only the flagged element's ContentType is replaced. For example,
								// <Override PartName="/word/document.xml" ContentType="x"/> comes
								// out with ContentType set to the main+xml value, and every other
								// attribute is copied unchanged.
								if (xmlTextReader.Name == "ContentType" & flag)
								{
									xmlTextWriter.WriteAttributeString(xmlTextReader.Name, "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
								}
								else
								{
									xmlTextWriter.WriteAttributeString(xmlTextReader.Name, xmlTextReader.Value);
								}
							}
							xmlTextReader.MoveToElement();
							// A self-closing element has no separate end node, so it is closed
							// here. Non-empty elements stay open until their EndElement node
							// reaches WriteNode.
							if (xmlTextReader.IsEmptyElement)
							{
								xmlTextWriter.WriteEndElement();
							}
							xmlTextReader.Read();
						}
						else
						{
							// WriteNode copies the current non-element node and moves past it.
							// This includes EndElement nodes, which close the elements opened by
							// WriteStartElement above, as well as the declaration, whitespace and
							// comments.
							xmlTextWriter.WriteNode(xmlTextReader, defattr: true);
						}
					}
				}
			}
			xmlTextWriter.Flush();
			// The memory stream is rewound so the StreamReader below reads the rewritten manifest
			// from its start rather than from the end.
			baseStream.Position = 0L;
			// The old manifest is deleted before File.Create writes the rewritten text under the
			// same name.
			fileSystem.File.Delete(Path.Combine(text, "[Content_Types].xml"));
			using (Stream stream2 = fileSystem.File.Create(Path.Combine(text, "[Content_Types].xml")))
			{
				using (StreamWriter streamWriter = new StreamWriter(stream2))
				{
					streamWriter.Write(new StreamReader(baseStream).ReadToEnd());
				}
				// The source document is deleted before recompressing to the same path; if
				// compression then fails, only the extracted folder still holds the content, so
				// the finally block keeps it.
				fileSystem.File.Delete(filename);
				sourceDeleted = true;
				ZipIOHelper.CompressDirectory(text, filename, null, null, true, true, null);
				// The temp folder is removed here on success and in the finally block on an
				// earlier failure.
				fileSystem.Directory.Delete(text, recursive: true);
			}
			}
			finally
			{
				if (!sourceDeleted && fileSystem.Directory.Exists(text))
				{
					fileSystem.Directory.Delete(text, recursive: true);
				}
			}
		}

		public override bool ProvidesRtlRangesExplicitely => true;

		/// <summary>
		/// Builds a new list on each call, so a caller that changes it affects no other caller.
		/// Entries are written as namespace URI, colon, local name: the WordprocessingML pict
		/// element and the markup-compatibility AlternateContent element.
		/// </summary>
		public List<string> LinearizableTagsWithinFile
		{
			get
			{
				return new List<string>
				{
					"http://schemas.openxmlformats.org/wordprocessingml/2006/main:pict",
					"http://schemas.openxmlformats.org/markup-compatibility/2006:AlternateContent"
				};
			}
		}

		/// <summary>
		/// Any exception from the table-DOCX attempt is swallowed, including failures to open or
		/// parse the file, and control passes to the generic ConverterExtensions examination. A
		/// null result also falls back. A non-null list, even an empty one, is returned as it is.
		/// </summary>
		public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			try
			{
				List<ImportTask> list = TryTableDocxBilingualFormat(input, progress, base.FileSystem);
				if (list != null)
				{
					return list;
				}
			}
			catch
			{
			}
			return ConverterExtensions.ExamineFile(input, progress, this);
		}

		/// <summary>
		/// Passes straight to the shared examination for tasks the user has already configured;
		/// unlike ExamineFile, it makes no bilingual attempt.
		/// </summary>
		public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			return ConverterExtensions.ExamineAfterUserConfigurations(input, progress);
		}

		public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
		{
			return ConverterExtensions.GetEmbeddedFilesRelativePathList(originalPath, this);
		}

		// A monolingual filter, as the other ones: the bilingual language check does not apply.
		public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Opens the original path read-only, wraps it as a document and asks TableDocxImporter to
		/// validate it. It returns null when the document is not a valid table DOCX, so the caller
		/// can fall back. The projection is materialised with ToList while the stream is still
		/// open.
		/// </summary>
		private static List<ImportTask> TryTableDocxBilingualFormat(ImportTask importTask, IProgressContext progress, IFileSystem fileSystem)
		{
			List<TableDocxImporterResult> list;
			using (Stream stream = fileSystem.FileStream.New(importTask.ImportOptions.OriginalPath, FileMode.Open, FileAccess.Read))
			{
				DocumentWrapper document = new DocumentWrapper(stream);
				bool sourceIsRtl = LanguageData.IsRTL(importTask.SourceLangCode);
				// This is true when any one target language is RTL, so a source with several
				// targets counts as RTL if just one of them is. A null or empty target list gives
				// false.
				bool targetIsRtl = importTask.ImportOptions.TargetLangCodes != null && importTask.ImportOptions.TargetLangCodes.Count > 0 && importTask.ImportOptions.TargetLangCodes.Any(LanguageData.IsRTL);
				TableDocxImporter tableDocxImporter = new TableDocxImporter(document, new TableDocxTagsImporter(), progress, sourceIsRtl, targetIsRtl);
				if (!tableDocxImporter.CheckIfDocumentIsValid())
				{
					return null;
				}
				list = tableDocxImporter.Execute();
				// When Execute returns null, the method returns null and the caller falls back.
				// Otherwise the result is one cloned task per importer result, in the importer's
				// order.
				return list?.Select(delegate(TableDocxImporterResult result)
				{
					// Each clone is marked successful and kept whole (no split or join). It takes
					// the result's birth id, the TableDocx bilingual format and the creator
					// version read by the importer, gets an empty tag definition, and receives
					// that result's translation rows as its content.
					ImportTask importTask2 = importTask.CloneForTaskReproduction();
					importTask2.NoSplitJoinForWholeDocument = true;
					importTask2.ImportOptions.ParsedDocumentBirthId = result.DocumentBirthId;
					importTask2.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.TableDocx;
					importTask2.ImportOptions.CreatorRentaZoVersion = tableDocxImporter.CreatorMQVersion;
					importTask2.Status = ImportTask.ImportStatus.Successful;
					importTask2.TagDefinition = TagDefinition.CreateEmpty();
					importTask2.Content.Add(result.TranslationRows);
					return importTask2;
				}).ToList();
			}
		}

		private readonly NameSpaceCatalog nameSpaceCatalog = new NameSpaceCatalog();

		private readonly DOCXConverterConfiguration configuration = new DOCXConverterConfiguration();

		/// <summary>
		/// Holds the pass the converter is currently in; a new instance starts in CleaningFiles.
		/// </summary>
		private ProcessingPhase processingPhase = ProcessingPhase.CleaningFiles;

		/// <summary>
		/// A single substitution entry. Its XPath matches w:rFonts and the DrawingML latin, ea, cs
		/// and font elements. The w: attribute names are written as {namespace}local, while
		/// "typeface" stays unqualified because it is an unprefixed attribute on the DrawingML
		/// elements.
		/// </summary>
		private readonly FontSubstitutionReplacementEntity[] fontSubstitutionElementNames = new FontSubstitutionReplacementEntity[1] { new FontSubstitutionReplacementEntity
		{
			ElementXPath = "//*[(local-name()='rFonts' and namespace-uri()='http://schemas.openxmlformats.org/wordprocessingml/2006/main') or (local-name()='latin' and namespace-uri()='http://schemas.openxmlformats.org/drawingml/2006/main') or (local-name()='ea' and namespace-uri()='http://schemas.openxmlformats.org/drawingml/2006/main') or (local-name()='cs' and namespace-uri()='http://schemas.openxmlformats.org/drawingml/2006/main') or (local-name()='font' and namespace-uri()='http://schemas.openxmlformats.org/drawingml/2006/main')]",
			AttributeNames = new string[5] { "{http://schemas.openxmlformats.org/wordprocessingml/2006/main}cs", "{http://schemas.openxmlformats.org/wordprocessingml/2006/main}hAnsi", "{http://schemas.openxmlformats.org/wordprocessingml/2006/main}eastAsia", "{http://schemas.openxmlformats.org/wordprocessingml/2006/main}ascii", "typeface" }
		} };

		/// <summary>
		/// Nine DrawingML-family namespace URIs, including the 2014 chartex namespace, are listed
		/// as full URIs rather than prefixes.
		/// </summary>
		private static readonly string[] DrawingMLNSURIs = new string[9] { "http://schemas.openxmlformats.org/drawingml/2006/main", "http://schemas.openxmlformats.org/drawingml/2006/diagram", "http://schemas.openxmlformats.org/drawingml/2006/chart", "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing", "http://schemas.openxmlformats.org/drawingml/2006/lockedCanvas", "http://schemas.openxmlformats.org/drawingml/2006/picture", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing", "http://schemas.microsoft.com/office/drawing/2014/chartex" };

		/// <summary>
		/// These tag names match the prefixes given to the field, index and instruction
		/// StructureCatalogs declared below, plus "bmk".
		/// </summary>
		private static readonly string[] NoPreviewItags = new string[6] { "idx", "fld", "bmk", "instr", "delinstr", "idxm" };

		/// <summary>
		/// Unlike FormattingElements and InsideRElements, which hold bare local names, these names
		/// carry the w: prefix.
		/// </summary>
		private static readonly List<string> tagNames2Normalize2Empty = new List<string> { "w:br", "w:footnoteReference", "w:endnoteReference", "w:footnoteRef", "w:endnoteRef", "w:sym" };

		private static readonly string[] FormattingElements = new string[11]
		{
			"b", "i", "u", "underline-sng", "rPr", "rpr", "rtl-on", "rtl-off", "vertAlign", "vertAlign-sub",
			"vertAlign-super"
		};

		/// <summary>
		/// Local names, without prefix, of the 32 elements listed as run content, including the
		/// converter's own mmq-pict and mmq-altcontent names.
		/// </summary>
		private static readonly string[] InsideRElements = new string[32]
		{
			"br", "t", "delText", "delInstrText", "instrText", "noBreakHyphen", "softHyphen", "dayShort", "monthShort", "yearShort",
			"dayLong", "monthLong", "yearLong", "footnoteRef", "endnoteRef", "separator", "continuationSeparator", "sym", "pgNum", "cr",
			"tab", "object", "pict", "mmq-pict", "mmq-altcontent", "fldChar", "ruby", "footnoteReference", "endnoteReference", "commentReference",
			"drawing", "ptab"
		};

		private readonly List<string> tagnamesOfRemoveTokenedTags = new List<string>();

		private List<string> attsToRemove = new List<string>();

		private readonly List<string> commentIdsReferencedIncommentRangeStartElements = new List<string>();

		private readonly List<string> commentRangeEndIdsToBeMovedIntoParagraph = new List<string>();

		private readonly StyleCatalog styleCatalog = new StyleCatalog();

		private NumberingCatalog numberingCatalog = new NumberingCatalog();

		private List<string> foundCommentIds = new List<string>();

		private Dictionary<int, ExRowComment> rowComments = new Dictionary<int, ExRowComment>();

		private readonly LinearizedElementCollection charts = new LinearizedElementCollection();

		private readonly SortedDictionary<string, bool> chartIDs = new SortedDictionary<string, bool>();

		private readonly LinearizedElementCollection comments = new LinearizedElementCollection();

		private readonly LinearizedElementCollection endnotes = new LinearizedElementCollection();

		private readonly LinearizedElementCollection footnotes = new LinearizedElementCollection();

		private readonly LinearizedElementCollection smartArts = new LinearizedElementCollection();

		private readonly LinearizedElementCollection pictures = new LinearizedElementCollection();

		private readonly LinearizedElementCollection alternateContents = new LinearizedElementCollection();

		private readonly LinearizedTextCollection mathTexts = new LinearizedTextCollection();

		/// <summary>
		/// Starts outside any linearizable tag.
		/// </summary>
		private LinearizationState linearizationState = LinearizationState.OutsideLinearizableTag;

		private readonly List<TransUnitElement> paragraphPPrs = new List<TransUnitElement>();

		private readonly TableStyleManager tableStyleManager = new TableStyleManager("http://schemas.openxmlformats.org/wordprocessingml/2006/main");

		private readonly StringBuilder instrTextBuffer = new StringBuilder();

		private readonly List<bool> currentParagraphIndicatedStack = new List<bool>();

		private readonly DOCXMoveTrackChangesHelper moveTrackChangeHelper = new DOCXMoveTrackChangesHelper();

		/// <summary>
		/// Element names that do not break a translation unit; the list mixes WordprocessingML
		/// local names with the converter's mmq- track-change names.
		/// </summary>
		private readonly string[] TransUnitNonBreakingTags = new string[12]
		{
			"r", "commentRangeStart", "commentRangeEnd", "bookmarkStart", "bookmarkEnd", "fldSimple", "hyperlink", "oMath", "mmq-ins", "mmq-del",
			"mmq-moveFrom", "mmq-moveTo"
		};

		/// <summary>
		/// Each StructureCatalog below is built with its own short prefix string, such as "rpr",
		/// "instr" or "fld", and each prefix is different.
		/// </summary>
		private readonly StructureCatalog scRPrCatalog = new StructureCatalog("rpr");

		private readonly string[] specialMmqTagNames = new string[4] { "mmq-ins", "mmq-del", "mmq-moveFrom", "mmq-moveTo" };

		private readonly StructureCatalog scInstrTextCatalog = new StructureCatalog("instr");

		private readonly StructureCatalog scDelInstrTextCatalog = new StructureCatalog("delinstr");

		private readonly StructureCatalog scCustomXmlCatalog = new StructureCatalog("cxml");

		private readonly StructureCatalog scOMathParaCatalog = new StructureCatalog("mpo");

		private readonly StructureCatalog scOMathCatalog = new StructureCatalog("mo");

		private readonly StructureCatalog scObjectCatalog = new StructureCatalog("o");

		private readonly StructureCatalog scFldCharCatalog = new StructureCatalog("fld");

		private readonly StructureCatalog scRubyCatalog = new StructureCatalog("ruby");

		private readonly StructureCatalog scDrawingCatalog = new StructureCatalog("draw");

		private readonly StructureCatalog scSdtCatalog = new StructureCatalog("sdt");

		private readonly StructureCatalog scIndexHeadAndTailCatalog = new StructureCatalog("idx");

		private readonly StructureCatalog scIndexMidCatalog = new StructureCatalog("idxm");

		private readonly StructureCatalog scExcludedExternalCatalog = new StructureCatalog("excl-ext");

		private readonly StructureCatalog scExcludedInternalCatalog = new StructureCatalog("excl");

		private readonly StructureCatalog scHiddenCatalog = new StructureCatalog("hidden");

		/// <summary>
		/// Prefixed bookmark names sit beside the converter's short bmk and sbr names and their
		/// struct- variants.
		/// </summary>
		private readonly string[] formatingInvariantTagnames = new string[6] { "w:bookmarkStart", "w:bookmarkEnd", "bmk", "struct-bmk", "sbr", "struct-sbr" };

		/// <summary>
		/// These short formatting tag names are a subset of FormattingElements.
		/// </summary>
		private readonly string[] uninterestingTagnames = new string[7] { "b", "i", "rtl-on", "rtl-off", "underline-sng", "vertAlign-sub", "vertAlign-super" };

		string IOpenXMLConverter.GetLabelReplacementForPreview(int segpartid)
		{
			return base.GetLabelReplacementForPreview(segpartid);
		}

		private readonly ParagraphPositionLogger ppLogger = new ParagraphPositionLogger();

		/// <summary>
		/// Kinds of content the converter can pull out of the main flow; None is the last value.
		/// </summary>
		internal enum LinearizableContentType
		{
			Footnote,
			Endnote,
			Comment,
			Chart,
			Smartart,
			AlternateContent,
			Picture,
			NumberingLevel,
			None
		}

		private enum LinearizationState
		{
			InsideLinearizableTag,
			OutsideLinearizableTag
		}

		private enum ProcessingPhase
		{
			IndicatingToc,
			IndicatingIndex,
			IndicatingNotImportedAltContent,
			PreTrackChanges,
			TrackChanges,
			CleaningFiles,
			BuildingNumberingCatalog,
			BuildingStyleCatalog,
			ContentLinearization_Collecting,
			ContentLinearization_Linearizing,
			ContentLinearization_Replacement,
			ImportingFiles,
			ImportNumberingFormats,
			Import_Clean,
			Export_AllNumberingFormat,
			Export_CollectingReferencedItems,
			Export_InsertComments,
			Export_InsertFootnotes,
			Export_InsertEndnotes,
			Export_InsertPicts,
			Export_InsertMathTexts,
			Export_InsertCharts,
			Export_InsertSmartArt,
			Export_PreTrackChanges,
			Export_TrackChanges,
			Export_PostMoveTrackChanges,
			Export_Clean,
			Export_CollectParagraphPositions,
			Export_InsertBidiFlags,
			Export_InsertRelationships,
			Export_InsertAlternateContents,
			Export_InsertNumberings
		}

		/// <summary>
		/// One recorded paragraph start. File name and line are fixed at construction, while
		/// Position can be changed afterwards.
		/// </summary>
		private class ParagraphPosition
		{
			private readonly string filename = string.Empty;

			private readonly int line = -1;

			private int position = -1;

			private bool bidiindicated;

			private bool hasPPr;

			public string Filename => filename;

			/// <summary>
			/// The setter only latches: once true, it stays true. For example, setting true and
			/// then false leaves it true, and a false value never changes anything.
			/// </summary>
			public bool BidiIndicated
			{
				get
				{
					return bidiindicated;
				}
				set
				{
					if (!bidiindicated)
					{
						bidiindicated = value;
					}
				}
			}

			/// <summary>
			/// Latches the same way as BidiIndicated, so a paragraph properties element found
			/// anywhere in the paragraph keeps HasPPr true.
			/// </summary>
			public bool HasPPr
			{
				get
				{
					return hasPPr;
				}
				set
				{
					if (!hasPPr)
					{
						hasPPr = value;
					}
				}
			}

			public int Line => line;

			public int Position
			{
				get
				{
					return position;
				}
				set
				{
					position = value;
				}
			}

			public ParagraphPosition(string filename, int line, int position)
			{
				bidiindicated = false;
				this.filename = filename;
				this.line = line;
				this.position = position;
			}
		}

		/// <summary>
		/// Open paragraphs sit on a stack so nested paragraphs are tracked separately.
		/// AddParagraphPosition pushes one and CloseParagraphMonitoring moves the top entry into
		/// the finished list. GetCurrentIndication later takes finished entries out one by one, and
		/// AsserProcessed checks that none are left.
		/// </summary>
		private class ParagraphPositionLogger
		{
			private readonly List<ParagraphPosition> positions = new List<ParagraphPosition>();

			private readonly List<ParagraphPosition> stackPositions = new List<ParagraphPosition>();

			private string actReadingFileName = string.Empty;

			private string actIndicatingFileName = string.Empty;

			public string ActReadingFileName
			{
				get
				{
					return actReadingFileName;
				}
				// The name is assigned before the check, so switching files while a paragraph is
				// still open throws, and the new name has already been kept.
				set
				{
					actReadingFileName = value;
					if (stackPositions.Count != 0)
					{
						throw new Exception("Something is wrong.");
					}
				}
			}

			public string ActIndicatingFileName
			{
				get
				{
					return actIndicatingFileName;
				}
				set
				{
					actIndicatingFileName = value;
				}
			}

			internal void AddParagraphPosition(int line, int position)
			{
				// Records the paragraph under the current reading file name, so that name must be
				// set before the paragraph opens.
				stackPositions.Add(new ParagraphPosition(actReadingFileName, line, position));
			}

			internal void CloseParagraphMonitoring()
			{
				// This closes the most recently opened paragraph and throws when none is open.
				positions.Add(stackPositions[stackPositions.Count - 1]);
				stackPositions.RemoveAt(stackPositions.Count - 1);
			}

			internal void BidiIndicatorFound()
			{
				// This marks the innermost open paragraph and throws when none is open.
				stackPositions[stackPositions.Count - 1].BidiIndicated = true;
			}

			internal void PPrFound()
			{
				// Unlike BidiIndicatorFound, a properties element found with no open paragraph is
				// silently ignored.
				if (stackPositions.Count != 0)
				{
					stackPositions[stackPositions.Count - 1].HasPPr = true;
				}
			}

			/// <summary>
			/// Searches the finished positions in recording order for the first one whose file,
			/// line and position match, using the indicating file name. It copies that entry's
			/// flags out and removes it, so two identical positions are consumed one per call. It
			/// throws when nothing matches.
			/// </summary>
			internal void GetCurrentIndication(int line, int position, ref bool bidiindication, ref bool hasPPr)
			{
				ParagraphPosition paragraphPosition = null;
				foreach (ParagraphPosition position2 in positions)
				{
					if (position2.Filename == actIndicatingFileName && position2.Line == line && position2.Position == position)
					{
						paragraphPosition = position2;
						break;
					}
				}
				if (paragraphPosition == null)
				{
					throw new Exception("Paragraph not found!");
				}
				bidiindication = paragraphPosition.BidiIndicated;
				hasPPr = paragraphPosition.HasPPr;
				positions.Remove(paragraphPosition);
			}

			/// <summary>
			/// This throws if any recorded paragraph was never consumed by GetCurrentIndication.
			/// </summary>
			internal void AsserProcessed()
			{
				if (positions.Count != 0)
				{
					throw new Exception("ppLogger asseretion exception");
				}
			}
		}
	}
}
