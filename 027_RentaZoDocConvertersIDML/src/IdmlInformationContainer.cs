/*
 * Reads an extracted IDML package into memory, prepares its story text for import and writes
 * translated content back on export. The constructor first parses designmap.xml for story IDs,
 * layers, spread order, the styles path, index topics, text variables and cross-reference formats.
 * It then loads the styles file, finds the file of each listed story, loads master spreads and
 * spreads in designmap order, and marks which masters are in use. The import side consists of
 * NormalizeTrackChanges, ProcessStoriesForImport and CreateImportableXml. The export side consists
 * of ReadExportedXml, ProcessStoriesForExport and ProcessDesignmapForExport. SerialzeToPath and
 * DeserializeFromPath save and restore the parsed state as XML between stages, splitting an
 * oversized file into chunks.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using System.Linq;
using System.Xml.Linq;

namespace RentaZo.DocConverters.IDML
{
	[Serializable] class IdmlInformationContainer
	{
		/// <summary>
		/// Element names matched while scanning the styles file; the internal names below are also
		/// used when rewriting tracked changes in story files.
		/// </summary>
		private const string ParagraphStyle = "ParagraphStyle";
		private const string CharacterStyle = "CharacterStyle";
		private const string CellStyle = "CellStyle";
		private const string TableStyle = "TableStyle";
		internal const string ParagraphStyleRange = "ParagraphStyleRange";
		internal const string CharacterStyleRange = "CharacterStyleRange";
		internal const string Change = "Change";

		/// <summary>
		/// Not restored by deserializeFromExistingPath, so after deserialization this field and
		/// ExtractedDirectory stay null until a caller assigns them.
		/// </summary>
		[NonSerialized] public IdmlConverterConfiguration configuration;
		[NonSerialized] public string ExtractedDirectory;
		/// <summary>
		/// Src path of the first Styles element in designmap.xml, relative to ExtractedDirectory;
		/// it stays null when no such element exists, and ProcessStyles then throws.
		/// </summary>
		private string relativePathForStyles;
		[NonSerialized] [CanBeNull] private IProgressContext progress;
		/// <summary>
		/// Largest byte length a serialized container file may have before SerialzeToPath splits
		/// it, and also the size of each full chunk.
		/// </summary>
		const int InformationContainerChunkSize = Int32.MaxValue;
		
		/// <summary>
		/// File access goes through the shared DocConverterFileSystem.Default abstraction, which is
		/// read again on each use.
		/// </summary>
		private IFileSystem fileSystem
		{
			get
			{
				return DocConverterFileSystem.Default;
			}
		}
		
		/// <summary>
		/// Maps each story ID from the designmap StoryList to the full path of its story file. The
		/// value stays null when no file in Stories declares that ID, and index stories are reset
		/// to null before import.
		/// </summary>
		private Dictionary<string, string> storiePaths = new Dictionary<string, string>();

		/// <summary>
		/// Sets only the progress context. The main constructor chains to it, while
		/// deserializeFromExistingPath uses it alone and then assigns every collection itself.
		/// </summary>
		IdmlInformationContainer(IProgressContext progress)
		{
			this.progress = progress;
		}

		/// <summary>
		/// Story IDs named by IndexInstanceType elements in designmap.xml.
		/// </summary>
		private List<string> IndexStories { get; set; }

		internal Dictionary<string, Layer> Layers { get; private set; }
		internal Dictionary<string, Spread> Masters { get; private set; }
		internal Dictionary<string, Spread> Spreads { get; private set; }
		/// <summary>
		/// Src paths of MasterSpread and Spread entries, in the order designmap.xml lists them;
		/// ProcessMasterSpreads uses them to pick spread files and set their order.
		/// </summary>
		internal List<string> masterAppearingOrder { get; private set; }
		internal List<string> spreadAppearingOrder { get; private set; }

		internal Dictionary<string, Style> ParagraphStyles { get; private set; }
		internal Dictionary<string, Style> CharacterStyles { get; private set; }
		internal Dictionary<string, TableStyle> TableStyles { get; private set; }
		internal Dictionary<string, CellStyle> CellStyles { get; private set; }

		/// <summary>
		/// Filled by Spread.CatalogiseUFs during import and handed to DecatalogizeUFs on export
		/// through InfoNeedForDecatalogizeUFs.
		/// </summary>
		internal Dictionary<string, IdmlElement> UninterpretedFormatings { get; set; }
		internal List<IndexCatalogEntry> IndexEntries { get; set; }
		internal List<ImportableInlineCatalogEntry> TextVariables { get; set; }
		internal List<ImportableInlineCatalogEntry> XRefFormats { get; set; }

		internal IdmlInformationContainer(string extractedDirectory, IdmlConverterConfiguration configuration, IProgressContext progressContext):this(progressContext)
		{
			this.configuration = configuration;

			Layers = new Dictionary<string, Layer>();
			IndexStories = new List<string>();
			Masters = new Dictionary<string, Spread>();
			Spreads = new Dictionary<string, Spread>();
			masterAppearingOrder = new List<string>();
			spreadAppearingOrder = new List<string>();
			ParagraphStyles = new Dictionary<string, Style>();
			CharacterStyles = new Dictionary<string, Style>();
			TableStyles = new Dictionary<string, TableStyle>();
			CellStyles = new Dictionary<string, CellStyle>();
			UninterpretedFormatings = new Dictionary<string, IdmlElement>();
			IndexEntries = new List<IndexCatalogEntry>();
			TextVariables = new List<ImportableInlineCatalogEntry>();
			XRefFormats = new List<ImportableInlineCatalogEntry>();

			ExtractedDirectory = extractedDirectory;

			// The order of these calls is required. ProcessDesignmap sets the styles path, the
			// story ID keys and both appearing orders. FindStoryPahts only fills IDs already
			// keyed. ProcessMasterSpreads passes the story paths to each spread and filters files
			// by appearing order. The visibility pass needs both Masters and Spreads loaded.
			ProcessDesignmap();
			ProcessStyles(progressContext);

			FindStoryPahts();

			ProcessMasterSpreads("MasterSpreads", Masters, masterAppearingOrder);
			ProcessMasterSpreads("Spreads", Spreads, spreadAppearingOrder);

			UpdateVisibilityOfMasterSpreadsBeforeOptioning();
		}

		/// <summary>
		/// Scans the styles file element by element and hands each style element to its type's
		/// ReadStyle, which reads from the same reader. A name that is already present is logged
		/// and dropped, so the first definition of a name wins. Throws ApplicationException when
		/// the designmap named no styles file or the file does not exist.
		/// </summary>
		private void ProcessStyles(IProgressContext progressContext)
		{
			if ( relativePathForStyles == null )
			{
				throw new ApplicationException("Styles.xml is missing");
			}

			IFileInfo file = fileSystem.FileInfo.New(Path.Combine(ExtractedDirectory,relativePathForStyles));
			if ( !file.Exists )
			{
				throw new ApplicationException("Styles.xml is missing");
			}
			using ( FileSystemStream infile = fileSystem.File.OpenRead(file.FullName) )
			{
				using (XmlTextReader orig = new XmlTextReader(infile) )
				{
					// Clearing XmlResolver keeps the reader from fetching any external DTD or
					// entity.
					orig.XmlResolver = null;
					while ( !orig.EOF )
					{
						orig.Read();
						if ( orig.NodeType == XmlNodeType.Element )
						{
							switch ( orig.LocalName )
							{
								case ParagraphStyle:
									{
										Style ps = Style.ReadStyle(orig);
										if ( handleCollidingNames(ParagraphStyles.Keys, ps.Name, progressContext) )
										{
											ParagraphStyles.Add(ps.Name, ps);
										}
										break;
									}
								case CharacterStyle:
									{
										Style cs = Style.ReadStyle(orig);
										if ( handleCollidingNames(CharacterStyles.Keys, cs.Name, progressContext) )
										{
											CharacterStyles.Add(cs.Name, cs);
										}
										break;
									}
								case TableStyle:
									{
										TableStyle ts = RentaZo.DocConverters.IDML.TableStyle.ReadStyle(orig);
										if ( handleCollidingNames(TableStyles.Keys, ts.Name, progressContext) )
										{
											TableStyles.Add(ts.Name, ts);
										}
										break;
									}
								case CellStyle:
									{
										CellStyle cs = RentaZo.DocConverters.IDML.CellStyle.ReadStyle(orig);
										if ( handleCollidingNames(CellStyles.Keys, cs.Name, progressContext) )
										{
											CellStyles.Add(cs.Name, cs);
										}
										break;
									}
							}
						}
					}
				}
			}

			// Inheritance is resolved only after every style is loaded, so a style may be based on
			// one that appears later in the file.
			UpdateInheretedFormatingProperties();
		}

		/// <summary>
		/// Returns true when styleName is not yet a key. On a duplicate it returns false, logging a
		/// localized warning only when a progress context is present, so the caller skips the Add
		/// that would otherwise throw.
		/// </summary>
		bool handleCollidingNames(ICollection<string> styles, string styleName, [CanBeNull] IProgressContext progressContext)
		{
			if ( styles.Contains(styleName) && progressContext != null )
			{
				progressContext.LogWarningLocalized(ExceptionMessageSources.Undefined, "IdmlConverter.MultipleStlyleDefinition", styleName);
			}
			return !styles.Contains(styleName);
		}

		/// <summary>
		/// Each style resolves inherited properties against its own family's dictionary; cell
		/// styles also receive the paragraph styles, which are resolved before them in this
		/// sequence.
		/// </summary>
		private void UpdateInheretedFormatingProperties()
		{
			foreach (KeyValuePair<string, TableStyle> pair in this.TableStyles)
			{
				pair.Value.UpdateInheritedFormatingProperties(this.TableStyles);
			}
			foreach (KeyValuePair<string, Style> pair2 in this.ParagraphStyles)
			{
				pair2.Value.UpdateInheritedFormatingProperties(this.ParagraphStyles, this.configuration);
			}
			foreach (KeyValuePair<string, CellStyle> pair3 in this.CellStyles)
			{
				pair3.Value.UpdateInheritedFormatingProperties(this.CellStyles, this.ParagraphStyles, this.configuration);
			}
			foreach (KeyValuePair<string, Style> pair4 in this.CharacterStyles)
			{
				pair4.Value.UpdateInheritedFormatingProperties(this.CharacterStyles, this.configuration);
			}
		}

		/// <summary>
		/// Opens every file in Stories and reads until the first Story element whose Self is a
		/// known story ID, then records the file's full path for that ID and moves on to the next
		/// file. Files whose story is not in StoryList are ignored, and a missing Stories folder
		/// leaves every path null.
		/// </summary>
		private void FindStoryPahts()
		{
			if (!fileSystem.Directory.Exists(Path.Combine(this.ExtractedDirectory, "Stories")))
			{
				return;
			}

			IFileInfo[] filesShouldNotBeNull = fileSystem.DirectoryInfo.New(Path.Combine(this.ExtractedDirectory, "Stories")).GetFiles();
			for (int i = 0; i < filesShouldNotBeNull.Length; i++)
			{
				using (XmlTextReader orig = new XmlTextReader(filesShouldNotBeNull[i].OpenRead()))
				{
					orig.XmlResolver = null;
					while (!orig.EOF)
					{
						orig.Read();
						// MoveToAttribute leaves the reader on the attribute, so orig.Value is the
						// Self value here.
						if (orig.LocalName == "Story" && orig.MoveToAttribute("Self") && this.storiePaths.ContainsKey(orig.Value))
						{
							this.storiePaths[orig.Value] = filesShouldNotBeNull[i].FullName;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// A master is visible when a spread page applies it, either by the master's own Self or by
		/// one of its pages' Self. The loop that follows repeats until nothing changes. It also
		/// compares against visible masters, so a master used only by a visible master is shown.
		/// </summary>
		private void UpdateVisibilityOfMasterSpreadsBeforeOptioning()
		{
			// Every master starts hidden, so only masters reached by the checks below become
			// visible.
			foreach (KeyValuePair<string, Spread> pair in Masters)
			{
				pair.Value.Visible = false;
			}
			// First pass: only real spreads are searched, and the inner breaks stop at the first
			// page that applies this master.
			foreach (KeyValuePair<string, Spread> pair2 in Masters)
			{
				List<string> masterSelfs = new List<string>();
				masterSelfs.Add(pair2.Value.Self);
				foreach (var pair3 in pair2.Value.Pages)
				{
					masterSelfs.Add(pair3.Value.Self);
				}
				foreach (KeyValuePair<string, Spread> pair4 in Spreads)
				{
					foreach (var pair5 in pair4.Value.Pages)
					{
						if (masterSelfs.Contains(pair5.Value.AppliedMaster))
						{
							pair2.Value.Visible = true;
							break;
						}
					}
					if (pair2.Value.Visible)
					{
						break;
					}
				}
			}
			// Visibility never reverts, so each round that sets flag reveals at least one master,
			// and the loop ends after at most one round per master plus one. Example: a spread
			// page applies M1 and a page of M1 applies M2. The first pass marks M1, the first
			// round here marks M2, and the second round finds nothing new and stops.
			bool flag = true;
			while (flag)
			{
				flag = false;
				foreach (KeyValuePair<string, Spread> pair6 in Masters)
				{
					if (!pair6.Value.Visible)
					{
						List<string> masterSelfs = new List<string>();
						masterSelfs.Add(pair6.Value.Self);
						foreach (var pair7 in pair6.Value.Pages)
						{
							masterSelfs.Add(pair7.Value.Self);
						}
						// The visible set is evaluated again for each hidden master, so a master
						// revealed earlier in the same round already counts.
						foreach (KeyValuePair<string, Spread> pair8 in Spreads.Concat(Masters.Where(m => m.Value.Visible)))
						{
							foreach (var pair9 in pair8.Value.Pages)
							{
								if (masterSelfs.Contains(pair9.Value.AppliedMaster))
								{
									pair6.Value.Visible = true;
									flag = true;
									break;
								}
							}
							if (pair6.Value.Visible)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses every file in the folder, then keeps only files whose name matches the file name
		/// of a src entry from designmap.xml, adding them in that order. A missing folder throws,
		/// and two files with the same Self make Add throw.
		/// </summary>
		private void ProcessMasterSpreads(string subFolderName, Dictionary<string, Spread> spreadsToRead, List<string> apearingOrderForSpreads)
		{
			IDirectoryInfo directoryInfoShouldNotBeNull = fileSystem.DirectoryInfo.New(Path.Combine(this.ExtractedDirectory, subFolderName));
			if (!directoryInfoShouldNotBeNull.Exists)
			{
				throw new ApplicationException("Directory of " + subFolderName + " is missing.");
			}
			IFileInfo[] filesShouldNotBeNull = directoryInfoShouldNotBeNull.GetFiles();
			Dictionary<string, Spread> allSpreads = new Dictionary<string, Spread>();
			for (int i = 0; i < filesShouldNotBeNull.Length; i++)
			{
				// The element name handed to ProcessSpread is the folder name minus its last
				// character, so "MasterSpreads" gives "MasterSpread" and "Spreads" gives "Spread".
				Spread spread = Spread.ProcessSpread(filesShouldNotBeNull[i], subFolderName.Remove(subFolderName.Length - 1), this.storiePaths);
				allSpreads.Add(spread.Self, spread);
			}
			foreach (string name in apearingOrderForSpreads)
			{
				foreach (KeyValuePair<string, Spread> pair in allSpreads)
				{
					// Only file names are compared, so the directory part of the src value does
					// not have to match the extracted path.
					if (Path.GetFileName(pair.Value.Path) == Path.GetFileName(name))
					{
						spreadsToRead.Add(pair.Value.Self, pair.Value);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Makes a single forward pass over designmap.xml and collects whatever each recognised
		/// element carries. Throws ApplicationException when the file is missing or a Layer has no
		/// Self.
		/// </summary>
		private void ProcessDesignmap()
		{
			if ( !fileSystem.File.Exists(Path.Combine(ExtractedDirectory, "designmap.xml")) )
			{
				throw new ApplicationException("designmap.xml is missing.");
			}
			using ( FileSystemStream infile = fileSystem.File.OpenRead(Path.Combine(ExtractedDirectory, "designmap.xml")) )
			{
				using ( XmlTextReader orig = new XmlTextReader(new StreamReader(infile)) )
				{
					orig.XmlResolver = null;
					// Set after a catalog-entry reader has consumed an element. The node it leaves
					// the reader on is then examined on the next turn, instead of being skipped by
					// another Read.
					bool readNextNode = false;
					while ( !orig.EOF )
					{
						if ( !readNextNode )
						{
							orig.Read();
						}
						else
						{
							readNextNode = false;
						}

						if ( orig.NodeType == XmlNodeType.Element )
						{
							if ( orig.LocalName == "Document" )
							{
								// StoryList is a whitespace-separated list of IDs, and each ID
								// becomes a key with a null path. Example: " u1  u2\tu3 " trims to
								// "u1  u2\tu3" and yields u1, then u2; the loop ends when no
								// separator remains, leaving u3 for the check below. A repeated ID
								// makes Add throw.
								if ( orig.MoveToAttribute("StoryList") )
								{
									string storyIDs = orig.Value;
									storyIDs = storyIDs.Trim();
									int count = storyIDs.IndexOfAny(new char[] { ' ', '\t', '\r', '\n' });
									while ( count > 0 )
									{
										string currentStoryID = storyIDs.Substring(0, count);
										storiePaths.Add(currentStoryID, null);
										storyIDs = storyIDs.Remove(0, count);
										storyIDs = storyIDs.Trim();
										count = storyIDs.IndexOfAny(new char[] { ' ', '\t', '\r', '\n' });
									}
									storyIDs = storyIDs.Trim();
									if ( storyIDs.Length > 0 )
									{
										storiePaths.Add(storyIDs, null);
									}
								}
							}
							else if ( orig.LocalName == "Layer" )
							{
								// A layer without Name is named by its Self, and a layer without
								// Visible is treated as hidden.
								bool visible = false;
								string name = null;
								string self = null;
								if ( orig.MoveToAttribute("Self") )
								{
									self = orig.Value;
								}
								else
								{
									throw new ApplicationException("Self attribute of a layer is missing.");
								}
								if ( orig.MoveToAttribute("Name") )
								{
									name = orig.Value;
								}
								if ( orig.MoveToAttribute("Visible") )
								{
									visible = IdmlCommon.InterpretBoolValue(orig.Value);
								}
								if (name == null)
								{
									name = self;
								}
								Layers.Add(self, new Layer(self, name, visible));
							}
							else if ( orig.LocalName == "MasterSpread" )
							{
								if ( orig.MoveToAttribute("src") )
								{
									masterAppearingOrder.Add(orig.Value);
								}
							}
							else if ( orig.LocalName == "Spread" )
							{
								if ( orig.MoveToAttribute("src") )
								{
									spreadAppearingOrder.Add(orig.Value);
								}
							}
							else if ( orig.LocalName == "Styles" )
							{
								if ( orig.MoveToAttribute("src") )
								{
									// Only the first Styles src is kept; later Styles elements are
									// ignored.
									if ( relativePathForStyles == null )
									{
										relativePathForStyles = orig.Value;
									}
								}
							}
							else if ( orig.LocalName == "IndexInstanceType" )
							{
								if ( orig.MoveToAttribute("Story") )
								{
									IndexStories.Add(orig.Value);
								}
							}
							else if ( orig.LocalName == "Index" && orig.NodeType == XmlNodeType.Element )
							{
								ReadIndex(orig);
							}
							else if ( orig.LocalName == "TextVariable" && orig.NodeType == XmlNodeType.Element)
							{
								ReadTextVariable(orig);
								readNextNode = true;
							}
							else if (orig.LocalName == "CrossReferenceFormat" && orig.NodeType == XmlNodeType.Element)
							{
								ReadXRefFormat(orig);
								readNextNode = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The entry constructor reads from the shared reader, and ProcessDesignmap then skips its
		/// own next Read.
		/// </summary>
		private void ReadXRefFormat(XmlTextReader orig)
		{
			ImportableInlineCatalogEntry xrefCatalogEntry = new ImportableInlineCatalogEntry(orig);
			XRefFormats.Add(xrefCatalogEntry);
		}

		private void ReadTextVariable(XmlTextReader orig)
		{
			ImportableInlineCatalogEntry textVarApparenceEntry = new ImportableInlineCatalogEntry(orig);
			TextVariables.Add(textVarApparenceEntry);
		}

		/// <summary>
		/// An empty Index element adds nothing. Otherwise, the reader is advanced to the closing
		/// Index tag, and one catalog entry is built at each Topic start tag met on the way.
		/// </summary>
		private void ReadIndex(XmlTextReader orig)
		{
			if ( orig.IsEmptyElement )
			{
				return;
			}
			// The loop stops only on the Index end tag, so the reader is left there, and the outer
			// loop's Read then moves past it.
			while (!(orig.LocalName == "Index" && orig.NodeType == XmlNodeType.EndElement))
			{
				if ( orig.LocalName == "Topic" && orig.NodeType == XmlNodeType.Element )
				{
					IndexCatalogEntry indexEntry = new IndexCatalogEntry(orig);
					IndexEntries.Add(indexEntry);
				}
				orig.Read();
			}
		}

		/// <summary>
		/// Masters are handled before spreads, each against the layer table read from
		/// designmap.xml.
		/// </summary>
		internal void DeterminePageItemVisibilities(bool importInvisibleObjectsOnImportedPages)
		{
			foreach (KeyValuePair<string, Spread> pair in this.Masters)
			{
				this.DeterminePageItemVisibilities(pair.Value, importInvisibleObjectsOnImportedPages);
			}
			foreach (KeyValuePair<string, Spread> pair2 in this.Spreads)
			{
				this.DeterminePageItemVisibilities(pair2.Value, importInvisibleObjectsOnImportedPages);
			}
		}

		private void DeterminePageItemVisibilities(Spread spread, bool importInvisibleObjectsOnImportedPages)
		{
			spread.SetPageItemVisibilities(this.Layers, importInvisibleObjectsOnImportedPages);
		}
		
		/// <summary>
		/// Stories without a known path are skipped. A story file is rewritten only when tracking
		/// is on and it contains Change elements. Deleted text is removed before inserted text is
		/// unwrapped, so a deletion nested inside an insertion is gone before the insertion's
		/// children are copied out.
		/// </summary>
		internal void NormalizeTrackChanges()
		{
			foreach (string pathForEachStory in storiePaths.Values)
			{
				if (pathForEachStory != null)
				{
					XDocument xdoc;
					using (FileSystemStream fs = fileSystem.File.OpenRead(pathForEachStory))
					{
						// Whitespace is preserved on load and formatting is disabled on save, so
						// the spacing of story text stays as it was.
						xdoc = XDocument.Load(fs, LoadOptions.PreserveWhitespace);
					}
					if (isTrackChangeEnabled(xdoc))
					{
						acceptDeleteChanges(xdoc);
						acceptInsertChanges(xdoc);
						//When accpeting insert changes, InsertedText can be contained in ParagraphStyleRanges which
						//has other attributes, or it can be ContextStyleRange or it can be both. Code below will
						//elevate those IT tags when needed.
						elevateParagraphs(xdoc);
						//After accepting insert changes and elevate paragraphs, there can be many consecutive
						//ParagraphStyleRanges which can be same. For rentaZo to import it more easily, code process
						//many consecutive same ParagraphStyleRange to one aggregated PRs. In this case,
						//the amount of <payload> and <br/> because of TRACK CHANGES increased. This method decreases this amount.
						combineSameParagraphs(xdoc);

						// File.Create truncates the story file, which is then replaced by the
						// rewritten document.
						using (FileSystemStream fs = fileSystem.File.Create(pathForEachStory))
						{
							xdoc.Save(fs, SaveOptions.DisableFormatting);
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves each ParagraphStyleRange nested directly inside another ParagraphStyleRange or a
		/// CharacterStyleRange up to sibling level of its enclosing paragraph range, splitting the
		/// enclosing ranges around it. The array is walked from last to first, so inner ranges are
		/// moved before the ranges that contain them. Moving a range adds a copy, so handling an
		/// outer range first would leave the inner references pointing at detached originals.
		/// </summary>
		private void elevateParagraphs(XDocument xdoc)
		{
			XElement[] inserdedTextTags = (from p in xdoc.Descendants(ParagraphStyleRange)
										   where p.Parent.Name == ParagraphStyleRange || p.Parent.Name == CharacterStyleRange
										   select p).ToArray<XElement>();
			for (int i = inserdedTextTags.Count() - 1; i >= 0; i--)
			{
				// Example: <PSR A><x/><PSR B/><y/></PSR> becomes <PSR A><x/></PSR><PSR B/><PSR
				// A><y/></PSR>. The copy of A keeps only its attributes and receives y, and the
				// inner range is inserted right after A, ahead of that copy.
				if (inserdedTextTags[i].Parent.Name == ParagraphStyleRange)
				{
					//make sure no sibling paragraph style range affected when we elevate a paragraph
					if (inserdedTextTags[i].NodesAfterSelf().ToList<XNode>().Count() > 0)
					{
						XElement newPR = new XElement(inserdedTextTags[i].Parent);
						newPR.RemoveNodes();
						newPR.Add(inserdedTextTags[i].NodesAfterSelf());
						inserdedTextTags[i].Parent.AddAfterSelf(newPR);
					}
					// Adding an element that already has a parent adds a copy, so the original is
					// still inside the old parent. Its trailing siblings, already copied into
					// newPR, and then the original itself are removed next.
					inserdedTextTags[i].Parent.AddAfterSelf(inserdedTextTags[i]);
					inserdedTextTags[i].NodesAfterSelf().Remove();
					inserdedTextTags[i].Remove();
				}
				else if (inserdedTextTags[i].Parent.Name == CharacterStyleRange)
				{
					XElement curPr = inserdedTextTags[i].Parent;
					// Climbs through enclosing style ranges to the nearest ParagraphStyleRange. If
					// a parent that is not a range is met first, the element stays where it is.
					while (curPr.Name != ParagraphStyleRange)
					{
						//make sure inserted text is included by a ParagraphStyleRange, not by a CharacterStyleRange
						if (curPr.Parent.Name == CharacterStyleRange || curPr.Parent.Name == ParagraphStyleRange)
						{
							curPr = curPr.Parent;
						}
						else
						{
							//if style range can not be found, break
							break;
						}
					}
					if (curPr.Name == ParagraphStyleRange)
					{
						// Nodes that follow the element inside its enclosing ranges go into copies
						// of those ranges, placed after the element.
						XElement tail = null;
						// Walks from the element up to curPr, building a chain of attribute-only
						// copies of each enclosing range that hold what followed the element at
						// that level, the inner copy nested in the outer one. Example: <PSR A><CSR
						// c><x/><PSR B/><y/></CSR><z/></PSR> ends as <PSR A><CSR
						// c><x/></CSR></PSR><PSR B/><PSR A><CSR c><y/></CSR><z/></PSR>.
						for (XElement node = inserdedTextTags[i]; node != curPr; node = node.Parent)
						{
							if (tail != null || node.NodesAfterSelf().Any())
							{
								XElement copy = new XElement(node.Parent);
								copy.RemoveNodes();
								copy.Add(tail, node.NodesAfterSelf());
								node.NodesAfterSelf().Remove();
								tail = copy;
							}
						}
						// A copy of the element is placed right after curPr, followed by the tail
						// chain, and the original is then removed from inside the range.
						curPr.AddAfterSelf(inserdedTextTags[i], tail);
						inserdedTextTags[i].Remove();
					}
				}
			}
		}

		/// <summary>
		/// Removes each Change whose ChangeType is DeletedText, together with its content; other
		/// change types stay in place. Every Change must carry ChangeType, since reading .Value of
		/// a missing attribute throws.
		/// </summary>
		private void acceptDeleteChanges(XDocument xdoc)
		{
			List<XElement> deletedTextTags = xdoc.Descendants(Change).ToList<XElement>();
			foreach (var tag in deletedTextTags)
			{
				if (tag.Attribute("ChangeType").Value.Equals("DeletedText"))
				{
					tag.Remove();
				}
			}
		}

		/// <summary>
		/// Unwraps InsertedText and MovedText changes by placing their child elements after them
		/// and removing the Change. Only child elements are moved; text nodes directly inside the
		/// Change are dropped with it.
		/// </summary>
		private void acceptInsertChanges(XDocument xdoc)
		{
			List<XElement> changes = xdoc.Descendants(Change).ToList<XElement>();
			while (changes.Count > 0)
			{
				bool flag = false;
				foreach (var tag in changes)
				{
					string changeType = tag.Attribute("ChangeType").Value;
					//ZENRENIA1-7595, MovedText meaning text is deleted and inserted somewhere else,
					//so indesign converts it to two parts one is deleted insert for the InserText part,
					//The other is just like deleteChange MoveFromText. To have same effect as indesign accepted track changes, if we have
					//MovedText value for ChangeType, we will treat it as an InsertedText.
					if (changeType == "InsertedText" || changeType == "MovedText")
					{
						//In InDesign, every time when user accept track changes, change tags are changed.
						//So we should update change tags every time when one tag was modified.
						tag.AddAfterSelf(tag.Elements());
						tag.Remove();
						flag = true;
					}
				}
				if (flag == false)
				{
					break;
				}
				// Child elements that already had a parent were added as copies, so any nested
				// Change is now a new element missing from the old list. The list is rebuilt for
				// that reason, and the loop ends once a pass unwraps nothing, which happens as
				// soon as only other change types remain.
				changes = xdoc.Descendants(Change).ToList<XElement>();
			}
		}

		/// <summary>
		/// True only when some Story has TrackChanges exactly equal to "true" and at least one
		/// Change exists. Every Story must carry TrackChanges, since reading .Value of a missing
		/// attribute throws.
		/// </summary>
		private bool isTrackChangeEnabled(XDocument xdoc)
		{
			bool storyTapChange = false;

			IEnumerable<XElement> storyTags = from e in xdoc.Descendants("Story") select e;
			foreach (XElement tag in storyTags)
			{
				if (tag.Attribute("TrackChanges").Value.Equals("true"))
				{
					storyTapChange = true;
				}
			}

			IEnumerable<XElement> trackChangeTags = from e in xdoc.Descendants(Change) select e;
			return storyTapChange && trackChangeTags.Count() > 0;
		}

		/// <summary>
		/// Merges runs of adjacent sibling ParagraphStyleRanges that match the run's first range,
		/// moving each later range's nodes into the first. Removal waits until the end, so each
		/// listed element stays in the tree and its NextNode still leads to the following sibling.
		/// Example: siblings A, A, B where both A carry equal attributes: the second A's nodes join
		/// the first, B starts a new run, and the second A is removed at the end.
		/// </summary>
		private void combineSameParagraphs(XDocument xdoc)
		{
			List<XElement> paragraphStyleRangeTagList = xdoc.Descendants(ParagraphStyleRange).ToList<XElement>();
			List<XElement> removedElementList = new List<XElement>();
			if (paragraphStyleRangeTagList.Count() > 0)
			{
				XElement firstParagraph = paragraphStyleRangeTagList[0];
				for (int i = 0; i < paragraphStyleRangeTagList.Count() - 1; i++)
				{
					XNode nextNode = paragraphStyleRangeTagList[i].NextNode;
					// Non-element nodes between ranges, such as whitespace text, are skipped when
					// looking for the next sibling.
					while (nextNode != null && nextNode.NodeType != XmlNodeType.Element)
					{
						nextNode = nextNode.NextNode;
					}
					if (nextNode == null || (nextNode as XElement).Name != ParagraphStyleRange)
					{
						//If a pr tag is not followed by another pr tag, change the reference to the first pr tag to current pr tag
						firstParagraph = paragraphStyleRangeTagList[i + 1];
					}
					else
					{
						XElement nextElement = nextNode as XElement;
						if (paragraphRangeStartMatch(firstParagraph, nextElement))
						{
							//If a pr tag is followed by a same pr tag, make these two pr tag into one pr tag
							firstParagraph.Add(paragraphStyleRangeTagList[i + 1].Nodes());
							removedElementList.Add(paragraphStyleRangeTagList[i + 1]);
						}
						else
						{
							//If a pr tag is followed by a different pr tag, change the reference to the first pr tag to current pr tag
							firstParagraph = paragraphStyleRangeTagList[i + 1];
						}
					}
				}
				removedElementList.Remove();
			}
		}

		/// <summary>
		/// Two ranges match only when neither begins with a Properties child element and both carry
		/// the same attribute names with equal values. Example: ParagraphStyle="a" on both ranges
		/// matches, but an extra attribute on one makes the counts differ and returns false. Throws
		/// when given anything other than ParagraphStyleRange elements.
		/// </summary>
		private bool paragraphRangeStartMatch(XElement firstParagraph, XElement nextElement)
		{
			if (firstParagraph.Name != ParagraphStyleRange || nextElement.Name != ParagraphStyleRange)
			{
				throw new ApplicationException("This routine expects ParagraphStyleRange elements.");
			}

			if (startsWithPropertiesElement(firstParagraph) || startsWithPropertiesElement(nextElement))
			{
				return false;
			}

			if (firstParagraph.Attributes().Count() != nextElement.Attributes().Count())
			{
				return false;
			}

			foreach (XAttribute attribute in firstParagraph.Attributes())
			{
				XAttribute nextAttribute = nextElement.Attribute(attribute.Name);
				if (nextAttribute == null || nextAttribute.Value != attribute.Value)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Skips text and other non-element nodes and reports whether the first child element is
		/// named Properties; returns false when there is no child element.
		/// </summary>
		private bool startsWithPropertiesElement(XElement firstParagraph)
		{
			XNode next = firstParagraph.FirstNode;
			while (next != null)
			{
				if (next.NodeType != XmlNodeType.Element)
				{
					next = next.NextNode;
				}
				else
				{
					return (next as XElement).Name == "Properties";
				}
			}

			return false;
		}

		/// <summary>
		/// Both counters start at zero and are passed by ref through the masters and then the
		/// spreads, so linearized item IDs and catalog IDs keep counting across all of them.
		/// </summary>
		internal void ProcessStoriesForImport(InfoNeededForExport infoNeededForExport)
		{
			long linearizedItemId = 0;
			long catalogizedUFId = 0;
			// Each index story's path is set to null before the spreads read storiePaths; the
			// indexer adds the key when it is absent.
			foreach (string storyID in IndexStories)
			{
				storiePaths[storyID] = null;
			}

			ProcessSpreadsForImport(ref linearizedItemId, Masters, ref catalogizedUFId, infoNeededForExport);
			ProcessSpreadsForImport(ref linearizedItemId, Spreads, ref catalogizedUFId, infoNeededForExport);
		}

		/// <summary>
		/// The steps run in a fixed order for each spread, and ProcessSpreadsForExport runs the
		/// steps with inverse names in reverse order. Item transforms are applied and items sorted
		/// only when OrderPageItems is set. Text variables and cross-reference formats are passed
		/// as empty lists when their import is switched off.
		/// </summary>
		private void ProcessSpreadsForImport(ref long linearizedItemId, Dictionary<string, Spread> spreads, ref long catalogizedUFId, InfoNeededForExport infoNeededForExport)
		{
			foreach (KeyValuePair<string, Spread> spread in spreads)
			{
				if (configuration.OrderPageItems)
				{
					spread.Value.ApplyItemTransform();
					spread.Value.SortItemsInApearingOrder();
				}
				spread.Value.LinerizeStories(storiePaths, ref linearizedItemId, IndexEntries, configuration.ImportTextVariables ? TextVariables : new List<ImportableInlineCatalogEntry>(), configuration.ImportXRefFormats? XRefFormats : new List<ImportableInlineCatalogEntry>(), infoNeededForExport, configuration.ImportHiddenConditionalText);
				spread.Value.InsertInterpretedFormatingIndicators(TableStyles, CellStyles, ParagraphStyles, CharacterStyles, configuration.TreatSemiboldAsBold, configuration.ImportHiddenConditionalText, progress);
				spread.Value.RealizeBreakHandlingOptions(this.configuration.SpecialCharList, this.configuration.FormatSettings);
				spread.Value.RemoveSoftHyphens();
				spread.Value.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings);
				spread.Value.UniteAndStructuralizeUFs();
				spread.Value.MoveBrTagsOutsideUfRanges();
			}
		}

		/// <summary>
		/// Writes one ImportableParagraphs root holding the masters' content and then the spreads',
		/// with paragraph and alt-text IDs numbered continuously across both. The target directory
		/// is created first because File.Create does not create missing folders.
		/// </summary>
		internal void CreateImportableXml(string xmlRelativePath)
		{
			string xmlPath = Path.Combine(ExtractedDirectory, xmlRelativePath);
			fileSystem.Directory.CreateDirectory(Path.GetDirectoryName(xmlPath));
			using ( FileSystemStream outfile = fileSystem.File.Create(xmlPath) )
			{
				using (XmlTextWriter dest = new XmlTextWriter(outfile, Encoding.UTF8))
				{
					dest.WriteStartElement("ImportableParagraphs");	

					long importableParagraphId = 0;
					long importableAltTextID = 0;
					CreateImportableXml(dest, Masters, ref importableParagraphId, ref importableAltTextID);
					CreateImportableXml(dest, Spreads, ref importableParagraphId, ref importableAltTextID);

					dest.WriteFullEndElement();	
				}
			}
		}

		private void CreateImportableXml(XmlTextWriter dest, Dictionary<string, Spread> spreads, ref long importableParagraphId, ref long importableAltTextID)
		{
			foreach (KeyValuePair<string, Spread> pair in spreads)
			{
				pair.Value.CreateImportableXml(dest, configuration.ImportAltText, ref importableParagraphId, ref importableAltTextID);
			}
		}

		/// <summary>
		/// Must read masters and then spreads, the order CreateImportableXml wrote them in, because
		/// each spread reads its part in sequence from the same reader once it is past the
		/// ImportableParagraphs start tag.
		/// </summary>
		internal void ReadExportedXml(string xmlRelativePath)
		{
			string xmlPath = Path.Combine(ExtractedDirectory, xmlRelativePath);
			using ( FileSystemStream orgstream = fileSystem.File.OpenRead(xmlPath) )
			{
				using ( XmlTextReader orig = new XmlTextReader(orgstream) )
				{
					orig.XmlResolver = null;
					orig.ReadToFollowing("ImportableParagraphs");
					ReadExportedXml(orig, Masters);
					ReadExportedXml(orig, Spreads);
				}
			}
		}

		private void ReadExportedXml(XmlTextReader orig, Dictionary<string, Spread> spreads)
		{
			foreach (KeyValuePair<string, Spread> pair in spreads)
			{
				pair.Value.ReadExportedXml(orig, IndexEntries, TextVariables, XRefFormats, configuration.ImportAltText);
			}
		}

		/// <summary>
		/// Story paths are rebased first; masters are then processed without progress reporting and
		/// spreads with it.
		/// </summary>
		internal void ProcessStoriesForExport(IProgressContext progress, InfoNeededForExport infoNeededForExport, FontSubstitutionData fontSubstitutionData, string targetLanguage)
		{
			UpdateStoriePaths();

			ProcessSpreadsForExport(Masters, null, infoNeededForExport, true, fontSubstitutionData, targetLanguage);
			ProcessSpreadsForExport(Spreads, progress, infoNeededForExport, false, fontSubstitutionData, targetLanguage);
		}

		/// <summary>
		/// Rebases each known story path onto the current ExtractedDirectory, keeping only the part
		/// from the last Stories folder onward. Example: /old/job/Stories/Story_u1.xml yields
		/// Stories/Story_u1.xml, which is combined with ExtractedDirectory. A path without a
		/// Stories segment gives LastIndexOf -1, so nothing is removed, and Path.Combine returns
		/// the absolute path unchanged.
		/// </summary>
		private void UpdateStoriePaths()
		{
			// Keys are copied first because assigning to the dictionary while enumerating its Keys
			// would throw.
			List<string> keys = new List<string>();
			foreach (string key in storiePaths.Keys)
			{
				keys.Add(key);
			}
			foreach (string key in keys)
			{
				string toBeUpdatedPath = storiePaths[key];
				if (toBeUpdatedPath != null)
				{
					toBeUpdatedPath = toBeUpdatedPath.Remove(0, toBeUpdatedPath.LastIndexOf(Path.DirectorySeparatorChar + "Stories" + Path.DirectorySeparatorChar.ToString()) + 1);
					toBeUpdatedPath = Path.Combine(this.ExtractedDirectory, toBeUpdatedPath);
					storiePaths[key] = toBeUpdatedPath;
				}
			}
		}

		/// <summary>
		/// The keys are copied before the loop. The progress maximum is the spread count, and
		/// CurrentProgress is set to the index after each spread, so it ends at the count minus
		/// one. One InfoNeedForDecatalogizeUFs built from the stored catalog and style tables
		/// serves every spread.
		/// </summary>
		private void ProcessSpreadsForExport(Dictionary<string, Spread> spreads, IProgressContext progress, InfoNeededForExport infoNeededForExport, bool isMasterSpread, FontSubstitutionData fontSubstitutionData, string targetLanguage)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Spread> pair in spreads)
			{
				keys.Add(pair.Key);
			}
			if ( progress != null )
			{
				progress.MaxProgress = keys.Count;
				progress.CurrentProgress = 0;
			}

			InfoNeedForDecatalogizeUFs infoNeedForDecatalogizeUFs = new InfoNeedForDecatalogizeUFs(this.UninterpretedFormatings, fontSubstitutionData, targetLanguage, this.ParagraphStyles, this.CharacterStyles);

			for (int i = 0; i < keys.Count; i++)
			{
				Spread spread = spreads[keys[i]];
				spread.DelinerizeSpread(ExtractedDirectory, isMasterSpread);
				spread.ReformatBrTags();
				spread.DestructuralizeUFs();
				spread.DecatalogizeUFs(infoNeedForDecatalogizeUFs);
				spread.InvertBreakHandlingOptions(new SpecialCharList.InvertionSettings(this.configuration.SpecialCharList));
				spread.ProcessInterpretedFormatingIndicators();
				spread.DelinerizeStories(this.storiePaths, infoNeededForExport, this.configuration.ImportHiddenConditionalText);

				if (progress != null)
				{
					progress.CurrentProgress = i;
				}
			}
		}

		/// <summary>
		/// Removes the XmlImport folder, then the helper files and safe-copy folders left in
		/// Stories and Spreads.
		/// </summary>
		internal void ClearExtractedFolderAfterExport()
		{
			string xmlImportFolder = Path.Combine(ExtractedDirectory, "XmlImport");
			IOHelper.DeleteDirectoryRetry(xmlImportFolder, true);

			RemoveHelperFiles(Path.Combine(ExtractedDirectory, "Stories"));
			RemoveHelperFiles(Path.Combine(ExtractedDirectory, "Spreads"));
		}

		/// <summary>
		/// Deletes the files matching the helper-name pattern and the safe-copy subfolder; does
		/// nothing when the folder is missing.
		/// </summary>
		private void RemoveHelperFiles(string path)
		{
			if ( fileSystem.Directory.Exists(path) )
			{
				string[] filesInDirectry = fileSystem.Directory.GetFiles(path, "zenrenia-*.*");
				foreach ( string file in filesInDirectry )
				{
					fileSystem.File.Delete(file);
				}
				string safeCopyFolder = Path.Combine(path, "ZENRENIASafeCopy");
				if ( fileSystem.Directory.Exists(safeCopyFolder) )
				{
					IOHelper.DeleteDirectoryRetry(safeCopyFolder, true);
				}
			}
		}

		/// <summary>
		/// Copies designmap.xml node by node to mod-designmap.xml, replacing catalogued index
		/// topics, text variables and cross-reference formats. It then deletes the original and
		/// moves the copy into its place. Each matched entry must have Translated false; otherwise
		/// ApplicationException is thrown.
		/// </summary>
		internal void ProcessDesignmapForExport()
		{
			string sourceDesignMapPath = Path.Combine(ExtractedDirectory, "designmap.xml");
			XmlTextReader reader = new XmlTextReader(fileSystem.File.OpenRead(sourceDesignMapPath));
			XmlTextWriter writer = null;
			try
			{
			reader.XmlResolver = null;
			// The first Read must happen before Encoding is known, and the node it reads is also
			// the first one the loop copies.
			reader.Read();

			// The copy keeps the source's encoding but adds no byte-order mark: UTF-8 and UTF-32
			// without a mark, UTF-16 little- or big-endian without a mark, and any other encoding
			// by its code page.
			Encoding encoding;
			if (reader.Encoding.EncodingName == Encoding.UTF8.EncodingName)
			{
				encoding = new UTF8Encoding(false);
			}
			else if (reader.Encoding.EncodingName == Encoding.UTF32.EncodingName)
			{
				encoding = new UTF32Encoding(false, false);
			}
			else if ( reader.Encoding.EncodingName == Encoding.Unicode.EncodingName )
			{
				encoding = new UnicodeEncoding(false, false);
			}
			else if (reader.Encoding.EncodingName == Encoding.BigEndianUnicode.EncodingName)
			{
				encoding = new UnicodeEncoding(true, false);
			}
			else
			{
				encoding = Encoding.GetEncoding(reader.Encoding.CodePage);
			}

			writer = new XmlTextWriter(fileSystem.File.Create(Path.Combine(ExtractedDirectory, "mod-designmap.xml")), encoding);
			while (!reader.EOF)
			{
				bool writeEachNode = true;
				if ( reader.NodeType == XmlNodeType.Element )
				{
					switch ( reader.LocalName )
					{
						case "Topic":
							{
								string id = reader.GetAttribute("Self");
								List<IndexCatalogEntry> indexEntries = IndexCatalogEntry.FindEntry(IndexEntries, id);
								if ( indexEntries != null )
								{
									writeEachNode = false;
									// Name and SortOrder come from the last entry of the found
									// list, and other attributes are copied as read. Only the
									// start tag is written here. The Topic's children and end tag
									// are copied by the generic code below, and an empty Topic is
									// closed at once.
									IndexCatalogEntry fullTree = indexEntries[indexEntries.Count - 1];
									if ( fullTree.Translated )
									{
										throw new ApplicationException("This should be fals by now for every entry.");
									}
									reader.MoveToElement();
									writer.WriteStartElement(reader.Name);
									while ( reader.MoveToNextAttribute() )
									{
										if ( reader.Name == "Name" )
										{
											writer.WriteAttributeString(reader.Name, fullTree.Name);
										}
										else if ( reader.Name == "SortOrder" )
										{
											writer.WriteAttributeString(reader.Name, fullTree.SortOrder);
										}
										else
										{
											writer.WriteAttributeString(reader.Name, reader.Value);
										}
									}
									reader.MoveToElement();
									if ( reader.IsEmptyElement )
									{
										writer.WriteEndElement();
										break;
									}
									break;
								}
								break;
							}
						case "TextVariable":
							{
								string id = reader.GetAttribute("Self");
								ImportableInlineCatalogEntry textVariableEntry = ImportableInlineCatalogEntry.FindEntry(TextVariables, id);
								if ( textVariableEntry != null )
								{
									writeEachNode = false;
									if ( textVariableEntry.Translated )
									{
										throw new ApplicationException("This should be fals by now for every entry.");
									}
									// After the replacement is written, the reader skips to the
									// original end tag. With writeEachNode false, none of the
									// original subtree is copied, and the Read at the bottom of
									// the loop moves past that end tag.
									textVariableEntry.WriteTagToStream(writer);
									reader.MoveToElement();
									if (!reader.IsEmptyElement)
									{
										while (!(reader.LocalName == "TextVariable" && reader.NodeType == XmlNodeType.EndElement))
										{
											reader.Read();
										}
										break;
									}
									break;
								}
								break;
							}
						case "CrossReferenceFormat":
							{
								string id = reader.GetAttribute("Self");
								ImportableInlineCatalogEntry xrefformatEntry = ImportableInlineCatalogEntry.FindEntry(XRefFormats, id);
								if (xrefformatEntry != null)
								{
									writeEachNode = false;
									if (xrefformatEntry.Translated)
									{
										throw new ApplicationException("This should be fals by now for every entry.");
									}
									xrefformatEntry.WriteTagToStream(writer);
									reader.MoveToElement();
									if ( !reader.IsEmptyElement )
									{
										while ( !(reader.LocalName == "CrossReferenceFormat" && reader.NodeType == XmlNodeType.EndElement) )
										{
											reader.Read();
										}
									}
								}
								break;
							}
					}

				}
				// Returns from any attribute to its element, so the copy below sees the element
				// node itself.
				reader.MoveToElement();
				if ( writeEachNode )
				{
					// Each node type is reproduced as read. A start tag is written with all its
					// attributes and closed at once when empty, while EndElement always writes a
					// full end tag. Any node type not listed, such as a document type, throws
					// ArgumentOutOfRangeException.
					switch ( reader.NodeType )
					{
						case XmlNodeType.None:
							break;
						case XmlNodeType.Element:
							{
								writer.WriteStartElement(reader.Name);
								while ( reader.MoveToNextAttribute() )
								{
									writer.WriteAttributeString(reader.Name, reader.Value);
								}
								reader.MoveToElement();
								if ( reader.IsEmptyElement )
								{
									writer.WriteEndElement();
								}
								break;
							}
						case XmlNodeType.Text:
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							writer.WriteString(reader.Value);
							break;
						case XmlNodeType.CDATA:
							writer.WriteCData(reader.Value);
							break;
						case XmlNodeType.EntityReference:
							writer.WriteEntityRef(reader.Name);
							break;
						case XmlNodeType.Entity:
							writer.WriteEntityRef(reader.Name);
							break;
						case XmlNodeType.ProcessingInstruction:
						case XmlNodeType.XmlDeclaration:
							// XmlTextWriter accepts the XML declaration when it is written as a
							// processing instruction named xml.
							writer.WriteProcessingInstruction(reader.Name, reader.Value);
							break;
						case XmlNodeType.Comment:
							writer.WriteComment(reader.Value);
							break;
						case XmlNodeType.EndElement:
							writer.WriteFullEndElement();
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}
				reader.Read();
			}
			}
			finally
			{
				// Both files are closed in finally, even on error; the delete and move below run
				// only after a successful copy, once the handles are released.
				reader.Close();
				if (writer != null)
				{
					writer.Close();
				}
			}
			fileSystem.File.Delete(sourceDesignMapPath);
			IOHelper.MoveFileRetry(Path.Combine(ExtractedDirectory, "mod-designmap.xml"), sourceDesignMapPath);
		}

		/// <summary>
		/// Writes the state to XML with a fixed child order that deserializeFromExistingPath reads
		/// back in the same sequence, so the two must change together. Keys of styles, layers and
		/// spreads are not written, and each loop throws if a key differs from the value's Name or
		/// Self, because the reader rebuilds keys from those. configuration, ExtractedDirectory and
		/// progress are not written.
		/// </summary>
		internal void SerialzeToPath(string filePath)
		{
			using (FileSystemStream outfile = fileSystem.File.Create(filePath))
			{
				// Add "using" because it will be Flushed
				using (XmlTextWriter xmlWriter = new XmlTextWriter(outfile, Encoding.UTF8))
				{
					xmlWriter.Formatting = Formatting.None;
					xmlWriter.WriteStartElement("IdmlInformationContainter");

					// Stored as an attribute of the root, so the reader can take it before
					// entering the element.
					xmlWriter.WriteAttributeString("relativePathForStyles", this.relativePathForStyles);

					xmlWriter.WriteStartElement("CellStyles");
					foreach (KeyValuePair<string, CellStyle> pair2 in this.CellStyles)
					{
						if (pair2.Key != pair2.Value.Name)
						{
							throw new ApplicationException();
						}
						pair2.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();

					xmlWriter.WriteStartElement("CharacterStyles");
					foreach (KeyValuePair<string, Style> pair4 in this.CharacterStyles)
					{
						if (pair4.Key != pair4.Value.Name)
						{
							throw new ApplicationException();
						}
						pair4.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("IndexEntries");
					foreach (IndexCatalogEntry entry in this.IndexEntries)
					{
						entry.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("IndexStories");
					// Ordered lists become attributes named _0, _1 and so on, on one element; the
					// reader takes them back in document order.
					for (int k = 0; k < this.IndexStories.Count; k++)
					{
						xmlWriter.WriteAttributeString("_" + k.ToString(), this.IndexStories[k]);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("Layers");
					foreach (KeyValuePair<string, Layer> pair6 in this.Layers)
					{
						if (pair6.Key != pair6.Value.Self)
						{
							throw new ApplicationException();
						}
						pair6.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("masterAppearingOrder");
					for (int l = 0; l < this.masterAppearingOrder.Count; l++)
					{
						xmlWriter.WriteAttributeString("_" + l.ToString(), this.masterAppearingOrder[l]);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("Masters");
					foreach (KeyValuePair<string, Spread> pair8 in this.Masters)
					{
						if (pair8.Key != pair8.Value.Self)
						{
							throw new ApplicationException();
						}
						pair8.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("ParagraphStyles");
					foreach (KeyValuePair<string, Style> pair10 in this.ParagraphStyles)
					{
						if (pair10.Key != pair10.Value.Name)
						{
							throw new ApplicationException();
						}
						pair10.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("spreadAppearingOrder");
					for (int n = 0; n < this.spreadAppearingOrder.Count; n++)
					{
						xmlWriter.WriteAttributeString("_" + n.ToString(), this.spreadAppearingOrder[n]);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("Spreads");
					foreach (KeyValuePair<string, Spread> pair12 in this.Spreads)
					{
						if (pair12.Key != pair12.Value.Self)
						{
							throw new ApplicationException();
						}
						pair12.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("storiePaths");
					foreach (KeyValuePair<string, string> pair14 in this.storiePaths)
					{
						xmlWriter.WriteStartElement("storyPath");
						xmlWriter.WriteAttributeString("Key", pair14.Key);
						xmlWriter.WriteAttributeString("Value", pair14.Value);
						xmlWriter.WriteFullEndElement();
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("TableStyles");
					foreach (KeyValuePair<string, TableStyle> pair16 in this.TableStyles)
					{
						if (pair16.Key != pair16.Value.Name)
						{
							throw new ApplicationException();
						}
						pair16.Value.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("TextVariables");
					foreach (ImportableInlineCatalogEntry pair17 in this.TextVariables)
					{
						pair17.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("UninterpretedFormatings");
					foreach (KeyValuePair<string, IdmlElement> pair19 in this.UninterpretedFormatings)
					{
						xmlWriter.WriteStartElement("UninterpretedFormating");
						xmlWriter.WriteAttributeString("Key", pair19.Key);
						// The key is written as an attribute and the element as the child content,
						// which the reader reads back as one IdmlElement.
						pair19.Value.WriteToXml(xmlWriter);
						xmlWriter.WriteFullEndElement();
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteStartElement("XRefFormats");
					foreach (ImportableInlineCatalogEntry xrefEntry in this.XRefFormats)
					{
						xrefEntry.SerializeToStream(xmlWriter);
					}
					xmlWriter.WriteFullEndElement();
					xmlWriter.WriteFullEndElement();
				}

				//Some xml file, like protectedtext in glossary, may exceed 2147483647 bytes.
				//Serialize those files and then read them, will throw System.ArgumentException: Stream was too long.
				IFileInfo informationFile = fileSystem.FileInfo.New(filePath);
				// Disposing the writer has closed the file, so its length is final. Example: a
				// 5,000,000,000-byte file gives chunks 0 and 1 of 2,147,483,647 bytes and chunk 2
				// of 705,032,706 bytes. Afterwards, the original file is deleted, and its absence
				// is what makes DeserializeFromPath reassemble the chunks.
				if (informationFile.Length > InformationContainerChunkSize)
				{
					// We can't keep the huge stream, so we chop it into chunks.
					string chunkFolder = getChunkFolderPath(filePath);
					fileSystem.Directory.CreateDirectory(chunkFolder);
					byte[] buffer = new byte[20 * 1024];
					using ( FileSystemStream infile = fileSystem.File.OpenRead(filePath) )
					{
						int chunkIndex = 0;
						while ( infile.Position < infile.Length )
						{
							using ( Stream outfileChunk = fileSystem.File.Create(Path.Combine(chunkFolder, chunkIndex.ToString())) )
							{
								int cpy = InformationContainerChunkSize;
								int rd;
								// Copies 20 KiB at a time, never more than the bytes left for the
								// current chunk, and stops at the end of input.
								while (cpy > 0 && (rd = infile.Read(buffer, 0, Math.Min(cpy, 20 * 1024))) > 0)
								{
									outfileChunk.Write(buffer, 0, rd);
									cpy -= rd;
								}
							}
							chunkIndex++;
						}
					}
					
					IOHelper.DeleteFileRetry(filePath);
				}
			}
		}

		/// <summary>
		/// Example: /work/info.xml gives /work/info, a folder beside the file named after it
		/// without its extension.
		/// </summary>
		private static string getChunkFolderPath(string filePath)
		{
			string dir = Path.GetDirectoryName(filePath);
			string filename = Path.GetFileNameWithoutExtension(filePath);
			string extension = Path.GetExtension(filePath);
			string chunkFolder = Path.Combine(dir, filename);
			return chunkFolder;
		}

		/// <summary>
		/// Reads the file directly when it exists. Otherwise, it joins chunk files 0, 1, 2 and so
		/// on from the chunk folder into a temporary file, stopping at the first missing index, and
		/// reads that file. The temporary file's scope encloses the read, so the file exists while
		/// it is parsed.
		/// </summary>
		internal static IdmlInformationContainer DeserializeFromPath(string infocontainterPath, IProgressContext progress)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			if (fileSystem.File.Exists(infocontainterPath))
			{
				return deserializeFromExistingPath(infocontainterPath, progress);
			}
			string chunkFolder = getChunkFolderPath(infocontainterPath);
			byte[] buffer = new byte[20 * 1024];
			string tempPath;
			using ( TempPathHelper.GetTempFileForScope(out tempPath) )
			{
				using ( FileSystemStream outfile = fileSystem.File.Create(tempPath) )
				{
					int chunkIndex = 0;
					string chunkFile = Path.Combine(chunkFolder, chunkIndex.ToString());
					while (fileSystem.File.Exists(chunkFile))
					{
						using ( FileSystemStream infile = fileSystem.File.OpenRead(chunkFile) )
						{
							int rd;
							while ( (rd = infile.Read(buffer, 0, 20 * 1024)) > 0 )
							{
								outfile.Write(buffer, 0, rd);
							}
						}

						chunkIndex++;
						chunkFile = Path.Combine(chunkFolder, chunkIndex.ToString());
					}
				}

				return deserializeFromExistingPath(tempPath, progress);
			}
		}

		/// <summary>
		/// Rebuilds the state in the exact order SerialzeToPath wrote it, with no designmap or
		/// style parsing. Each collection section is read until its type's DeserializeFromStream
		/// returns null, and its end tag is then consumed.
		/// </summary>
		private static IdmlInformationContainer deserializeFromExistingPath(string infocontainterPath, IProgressContext progress)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			IdmlInformationContainer info = new IdmlInformationContainer(progress);

			using (FileSystemStream infile = fileSystem.File.OpenRead(infocontainterPath))
			{
				// Add "using" because it will be Flushed
				using (XmlTextReader xmlReader = new XmlTextReader(infile))
				{
					// The first Read lands on the root element because the serializer writes no
					// XML declaration; ReadStartElement then moves back from the attribute to the
					// element.
					xmlReader.Read();
					xmlReader.MoveToAttribute("relativePathForStyles");
					info.relativePathForStyles = xmlReader.Value;

					xmlReader.ReadStartElement("IdmlInformationContainter");
					xmlReader.ReadStartElement("CellStyles");
					info.CellStyles = new Dictionary<string, CellStyle>();
					while (true)
					{
						CellStyle style = RentaZo.DocConverters.IDML.CellStyle.DeserializeFromStream(xmlReader);
						if (style == null)
						{
							break;
						}
						info.CellStyles.Add(style.Name, style);
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("CharacterStyles");
					info.CharacterStyles = new Dictionary<string, Style>();
					while (true)
					{
						Style style = Style.DeserializeFromStream(xmlReader);
						if (style == null)
						{
							break;
						}
						info.CharacterStyles.Add(style.Name, style);
					}
					xmlReader.ReadEndElement();
					
					xmlReader.ReadStartElement("IndexEntries");
					info.IndexEntries = new List<IndexCatalogEntry>();
					while ( true )
					{
						IndexCatalogEntry entry = IndexCatalogEntry.DeserializeFromStream(xmlReader);
						if ( entry == null )
						{
							break;
						}
						info.IndexEntries.Add(entry);
					}
					xmlReader.ReadEndElement();

					// After the previous ReadEndElement the reader is already on the next start
					// tag, so its name is checked directly; ReadStartElement would move past the
					// attributes that hold the list.
					if (xmlReader.Name != "IndexStories")
					{
						throw new ApplicationException();
					}
					info.IndexStories = new List<string>();
					while (xmlReader.MoveToNextAttribute())
					{
						info.IndexStories.Add(xmlReader.Value);
					}
					// Read moves from the last attribute to the full end tag the serializer always
					// writes, and ReadEndElement consumes it.
					xmlReader.Read();
					xmlReader.ReadEndElement();

					xmlReader.ReadStartElement("Layers");
					info.Layers = new Dictionary<string, Layer>();
					while (true)
					{
						Layer layer = Layer.DeserializeFromStream(xmlReader);
						if (layer == null)
						{
							break;
						}
						info.Layers.Add(layer.Self, layer);
					}
					xmlReader.ReadEndElement();
					if (xmlReader.Name != "masterAppearingOrder")
					{
						throw new ApplicationException();
					}
					info.masterAppearingOrder = new List<string>();
					while (xmlReader.MoveToNextAttribute())
					{
						info.masterAppearingOrder.Add(xmlReader.Value);
					}
					xmlReader.Read();
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("Masters");
					info.Masters = new Dictionary<string, Spread>();
					while (true)
					{
						Spread spread = Spread.DeserializeFromStream(xmlReader);
						if (spread == null)
						{
							break;
						}
						info.Masters.Add(spread.Self, spread);
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("ParagraphStyles");
					info.ParagraphStyles = new Dictionary<string, Style>();
					while (true)
					{
						Style style = Style.DeserializeFromStream(xmlReader);
						if (style == null)
						{
							break;
						}
						info.ParagraphStyles.Add(style.Name, style);
					}
					xmlReader.ReadEndElement();
					if (xmlReader.Name != "spreadAppearingOrder")
					{
						throw new ApplicationException();
					}
					info.spreadAppearingOrder = new List<string>();
					while (xmlReader.MoveToNextAttribute())
					{
						info.spreadAppearingOrder.Add(xmlReader.Value);
					}
					xmlReader.Read();
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("Spreads");
					info.Spreads = new Dictionary<string, Spread>();
					while (true)
					{
						Spread spread = Spread.DeserializeFromStream(xmlReader);
						if (spread == null)
						{
							break;
						}
						info.Spreads.Add(spread.Self, spread);
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("storiePaths");
					info.storiePaths = new Dictionary<string, string>();
					// A null story path is written with an empty or missing Value attribute, and
					// is read back as null.
					while (xmlReader.Name == "storyPath")
					{
						xmlReader.MoveToAttribute("Key");
						string key = xmlReader.Value;
						string value = xmlReader.MoveToAttribute("Value") && xmlReader.Value.Length > 0 ? xmlReader.Value : null;
						info.storiePaths.Add(key, value);
						// Read steps from the attribute to the storyPath end tag, and
						// ReadEndElement leaves the reader on the next sibling, whose name decides
						// whether the loop goes on.
						xmlReader.Read();
						xmlReader.ReadEndElement();
					}
					xmlReader.ReadEndElement();

					xmlReader.ReadStartElement("TableStyles");
					info.TableStyles = new Dictionary<string, TableStyle>();
					while (true)
					{
						TableStyle style = RentaZo.DocConverters.IDML.TableStyle.DeserializeFromStream(xmlReader);
						if (style == null)
						{
							break;
						}
						info.TableStyles.Add(style.Name, style);
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("TextVariables");
					info.TextVariables = new List<ImportableInlineCatalogEntry>();
					while (true)
					{
						ImportableInlineCatalogEntry _entry = ImportableInlineCatalogEntry.DeserializeFromStream(xmlReader);
						if (_entry == null)
						{
							break;
						}
						info.TextVariables.Add(_entry);
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("UninterpretedFormatings");
					info.UninterpretedFormatings = new Dictionary<string, IdmlElement>();
					while (xmlReader.Name == "UninterpretedFormating")
					{
						xmlReader.MoveToAttribute("Key");
						string key = xmlReader.Value;
						// Read steps from the Key attribute to the first child, which
						// IdmlElement.ReadElement parses before the wrapper's end tag is consumed.
						xmlReader.Read();
						IdmlElement element = IdmlElement.ReadElement(xmlReader, true);
						info.UninterpretedFormatings.Add(key, element);
						xmlReader.ReadEndElement();
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadStartElement("XRefFormats");
					info.XRefFormats = new List<ImportableInlineCatalogEntry>();
					while (true)
					{
						ImportableInlineCatalogEntry _entry = ImportableInlineCatalogEntry.DeserializeFromStream(xmlReader);
						if (_entry == null)
						{
							break;
						}
						info.XRefFormats.Add(_entry);
					}
					xmlReader.ReadEndElement();
					xmlReader.ReadEndElement();
				}
			}
			return info;
		}
	}
}
