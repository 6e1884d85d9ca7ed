/*
 * Rewrites and mines the XML form of a document in file-to-file passes. Each pass loads or streams
 * one XML file through the IFileSystem abstraction and writes a new file or fills caller-supplied
 * collections. ReplaceImportObjects and RestoreImportObjects must share the same store file, since
 * placeholders are matched back to their content by Guid. CollectInformation gathers catalogs,
 * conditions and used format names. StoreButNotReplaceTags builds frames, pages and text rects
 * into the MifElementStore, and ReplaceAndStoreTags indexes into those same frame and page
 * collections while swapping stored elements for Guid placeholders in the output. The uniqueFontId
 * counter is shared by every font read through one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Abstractions;
using System.Xml;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
	/// <summary>
	/// XmlManipulator contains Convert methods that partly uses System.Xml.Linq classes.
	/// </summary>
	public class MifXmlManipulator
	{
		#region Static & class declarations
		/// <summary>
		/// File access goes through this abstraction instead of System.IO directly; it is always
		/// set to DocConverterFileSystem.Default in the constructor.
		/// </summary>
		private readonly IFileSystem fileSystem;

		/// <summary>
		/// This is the list of the top level elements rentaZo imports.
		/// </summary>
		public static readonly List<string> ImportedElements = new List<string>()
		{
			MifConstStrings.BoolCondTag,
			MifConstStrings.BoolCondExpr,
			MifConstStrings.BoolCondState,
			MifConstStrings.CTag,
			MifConstStrings.EDComments,
			MifConstStrings.EDPgfFormat,
			MifConstStrings.EDTag,
			MifConstStrings.ElementEnd,
			MifConstStrings.ElementPrefix,
			MifConstStrings.ElementSuffix,
			MifConstStrings.ETag,
			MifConstStrings.FAngle,
			MifConstStrings.FTag,
			MifConstStrings.FWeight,
			MifConstStrings.InCondition,
			MifConstStrings.MathFullForm,
			MifConstStrings.MText,
			MifConstStrings.MTypeName,
			MifConstStrings.PgfNumberFont,
			MifConstStrings.PgfNumFormat,
			MifConstStrings.PgfTag,
			MifConstStrings.String,
			MifConstStrings.TblTag,
			MifConstStrings.VariableDef,
			MifConstStrings.VariableName,
			MifConstStrings.XRefName,
			MifConstStrings.XRefDef
		};

		/// <summary>
		/// Elements containing mif tags that needs escaping with &lt;
		/// </summary>
		public static readonly List<string> ElementNeedsGreaterThanSignEscaping = new List<string>()
		{
			MifConstStrings.PgfNumFormat,
			MifConstStrings.XRefDef,
			MifConstStrings.VariableDef,
			MifConstStrings.MText
		};

		/// <summary>
		/// Font id counter per instance; starts at 0 and only grows through GetUniqueFontId.
		/// </summary>
		private int uniqueFontId;
		/// <summary>
		/// Sequence number. Use it to get a fontid that is surely unique.
		/// </summary>
		public int GetUniqueFontId { get { return uniqueFontId++; } }

		/// <summary>
		/// Shared with fontFormatHelper and used to write the Guid placeholder elements in
		/// ReplaceAndStoreTags.
		/// </summary>
		private MifImportHelper mifImportHelper;
		private FontFormatHelper fontFormatHelper;

		/// <summary>
		/// Requires a non-null helper; the font format helper is built on the same helper instance,
		/// so both work against the same import state.
		/// </summary>
		public MifXmlManipulator(MifImportHelper mifImportHelper)
		{
			if (mifImportHelper == null)
				throw new ArgumentNullException("mifImportHelper");

			this.mifImportHelper = mifImportHelper;
			fileSystem = DocConverterFileSystem.Default;
			fontFormatHelper = new FontFormatHelper(mifImportHelper);
		}

		#endregion

		/// <summary>
		/// Replaces ImportObject elements with similar elements with Guid attribute. Stores the content in the new file.
		/// </summary>
		/// <param name="sourceXml"></param>
		/// <param name="targetXml"></param>
		/// <param name="importObjectStoreFile"></param>
		public void ReplaceImportObjects(string sourceXml, string targetXml, string importObjectStoreFile)
		{
			// Loads the whole document into memory because elements are moved between two trees.
			XDocument doc, importObjectStore;
			using (var inputStream = fileSystem.File.OpenRead(sourceXml))
			{ doc = XDocument.Load(inputStream); }

			// The store root has no namespace, so the Guid attribute set below is also in no
			// namespace; RestoreImportObjects looks it up without a namespace.
			XElement importObjectStoreElement = new XElement("ImportObjectStore");
			importObjectStore = new XDocument(importObjectStoreElement);

			// Matches elements at any depth whose local name is in TagsWithBinaryContent, ignoring
			// namespace prefixes.
			IEnumerable<XElement> importObjectElements = doc.Descendants().Where((XElement ie) =>
				MifConstStrings.TagsWithBinaryContent.Contains(ie.Name.LocalName)
			);
			if (importObjectElements != null)
			{
				// ToList materialises the matches first, because ReplaceWith changes the tree
				// while the lazy query would still be walking it.
				importObjectElements.ToList().ForEach((XElement x) =>
				{
					// A fresh Guid per element links each placeholder to its stored copy.
					Guid guid = Guid.NewGuid();

					// The Guid is set before the element is added to the store, so the stored copy
					// carries it.
					x.SetAttributeValue(XName.Get(MifConstStrings.Guid, importObjectStoreElement.Name.NamespaceName), guid.ToString());
					// The element still has a parent in doc, so LINQ to XML adds a copy to the
					// store and the original stays in place until the next step replaces it.
					importObjectStoreElement.Add(x);
					// The placeholder keeps only the Guid, so the output document no longer
					// contains the binary content.
					x.ReplaceWith(
						new XElement("mmQReplaceImportObject",
							new XAttribute(MifConstStrings.Guid, guid)
						)
					);
				});
			}

			// The rewritten document and the store are written to separate files; the store file
			// is the input that RestoreImportObjects needs later.
			using (var outStream = fileSystem.File.Create(targetXml))
			{ doc.Save(outStream); }

			using (var outStream = fileSystem.File.Create(importObjectStoreFile))
			{ importObjectStore.Save(outStream); }
		}

		/// <summary>
		/// Restores previously replaced ImportObject elements using the guid to find the original element content.
		/// </summary>
		/// <param name="sourceXml"></param>
		/// <param name="targetXml"></param>
		/// <param name="importObjectStoreFile"></param>
		public void RestoreImportObjects(string sourceXml, string targetXml, string importObjectStoreFile)
		{
			// The reverse of ReplaceImportObjects: both the placeholder document and the store
			// file written by it are loaded.
			XDocument doc, importObjectStore;
			using (var inputStream = fileSystem.File.OpenRead(sourceXml))
			{ doc = XDocument.Load(inputStream); }
			using (var inputStream = fileSystem.File.OpenRead(importObjectStoreFile))
			{ importObjectStore = XDocument.Load(inputStream); }

			// Placeholders are matched by their full name "mmQReplaceImportObject", the same name
			// ReplaceImportObjects writes.
			IEnumerable<XElement> mmqReplaceImportObjectElements = doc.Descendants().Where((XElement ie) =>
				ie.Name == "mmQReplaceImportObject"
			);
			// Stored elements keep their Guid attribute, which is what the lookup below compares.
			IEnumerable<XElement> importObjectElements = importObjectStore.Descendants().Where((XElement ie) =>
				MifConstStrings.TagsWithBinaryContent.Contains(ie.Name.LocalName)
			);

			// With an empty store nothing is restored, the placeholders stay and no attributes are
			// removed.
			if (mmqReplaceImportObjectElements != null && importObjectElements != null && importObjectElements.Count() > 0)
			{
				// Each placeholder is swapped for the stored element whose Guid matches, searched
				// linearly through the store.
				mmqReplaceImportObjectElements.ToList().ForEach(x => {
					// The Guid attribute name is taken in the placeholder's own namespace, which
					// is empty for placeholders written by ReplaceImportObjects.
					string guidValue = x.Attribute(XName.Get(MifConstStrings.Guid, x.Name.NamespaceName)).Value;
					IEnumerable<XElement> correspondingElement = importObjectElements.Where(y =>
						y.Attribute(MifConstStrings.Guid).Value == guidValue
					);

					// Placeholders without a match are left in the document; with duplicate Guids
					// the first stored element wins.
					if (!string.IsNullOrEmpty(guidValue) && correspondingElement != null && correspondingElement.Count() > 0)
						x.ReplaceWith(correspondingElement.First());
				});

				//cleaning attributes from imported elements
				IEnumerable<XElement> importedBinaryContentElements = doc.Descendants().Where((XElement ie) =>
					MifConstStrings.TagsWithBinaryContent.Contains(ie.Name.LocalName)
				);
				// Removes every attribute from restored binary-content elements, which drops the
				// helper Guid but also any other attribute those elements carried.
				importedBinaryContentElements.ToList().ForEach(x => x.RemoveAttributes());
			}

			using (var outStream = fileSystem.File.Create(targetXml))
			{ doc.Save(outStream); }
		}

		/// <summary>
		/// Removes the starting and ending quote characters from the value if imported element is a mif tag variable
		/// </summary>
		/// /// <param name="sourceXml"></param>
		/// <param name="targetXml"></param>
		public void RemoveQuotesWhereNeeded(string sourceXml, string targetXml)
		{
			XDocument doc;
			using (var inputStream = fileSystem.File.OpenRead(sourceXml))
			{ doc = XDocument.Load(inputStream); }

			// Every element at any depth whose local name is in ImportedElements is affected, not
			// only top-level ones.
			IEnumerable<XElement> simpleVariableElements = doc.Descendants().Where((XElement e) =>
				ImportedElements.Contains(e.Name.LocalName));
			simpleVariableElements.ToList().ForEach(x =>
			{
				if (x.Attribute(MifConstStrings.Val) != null)
				{
					string val = x.Attribute(MifConstStrings.Val).Value;
					// Drops the first and last character, so the value must be at least two
					// characters long; for example `Body' becomes Body.
					x.SetAttributeValue(MifConstStrings.Val, val.Substring(1, x.Attribute(MifConstStrings.Val).Value.Length - 2));
				}
				else
				{
					// An element without Val gets an empty Val attribute, so every matched element
					// has one afterwards.
					x.SetAttributeValue(MifConstStrings.Val, string.Empty);
				}
			});
			using (var outStream = fileSystem.File.Create(targetXml))
			{ doc.Save(outStream); }
		}

		/// <summary>
		/// Adds the starting and ending quote characters around the variable name value if imported element is a mif tag variable
		/// </summary>
		/// <param name="sourceXml"></param>
		/// <param name="targetXml"></param>
		public void AddQuotesWhereNeeded(string sourceXml, string targetXml)
		{
			XDocument doc;
			using (var inputStream = fileSystem.File.OpenRead(sourceXml))
			{ doc = XDocument.Load(inputStream); }

			// Mirror of RemoveQuotesWhereNeeded, over the same set of element names.
			IEnumerable<XElement> simpleVariableElements = doc.Descendants().Where((XElement e) =>
				ImportedElements.Contains(e.Name.LocalName));
			simpleVariableElements.ToList().ForEach(x =>
			{
				if (x.Attribute(MifConstStrings.Val) != null)
				{
					string val = x.Attribute(MifConstStrings.Val).Value;
					// Wraps the value in a backtick and an apostrophe, so Body becomes `Body'; an
					// existing empty value becomes `'.
					x.SetAttributeValue(MifConstStrings.Val, "`" + val + "'");
				}
				else
				{
					x.SetAttributeValue(MifConstStrings.Val, string.Empty);
				}
			});
			using (var outStream = fileSystem.File.Create(targetXml))
			{ doc.Save(outStream); }
		}

		/// <summary>
		/// Add specified font information to the font catalog
		/// </summary>
		/// <param name="fontCollection">font catalog</param>
		/// <param name="fontName">font name</param>
		/// <param name="fontFormat">font format</param>
		private void addFontToFontCatalog(Dictionary<int, MifFont> fontCollection, string fontName, FontFormat fontFormat)
		{
			// Builds a small Font element in memory so the new font goes through the same
			// MifFont.ReadElement path as fonts read from the file.
			XmlDocument xd = new XmlDocument();
			XmlElement xfont = xd.CreateElement(MifConstStrings.Font);
			xd.AppendChild(xfont);

			XmlElement xftag = xd.CreateElement(MifConstStrings.FTag);
			xftag.SetAttribute(MifConstStrings.Val, fontName);
			XmlElement xfweight = xd.CreateElement(MifConstStrings.FWeight);
			if (fontFormat.Bold)
			{
				xfweight.SetAttribute(MifConstStrings.Val, MifConstStrings.Bold);
			}
			else
			{
				xfweight.SetAttribute(MifConstStrings.Val, MifConstStrings.Regular);
			}
			XmlElement xfangle = xd.CreateElement(MifConstStrings.FAngle);
			if (fontFormat.Italic)
			{
				xfangle.SetAttribute(MifConstStrings.Val, MifConstStrings.Italic);
			}
			else
			{
				xfangle.SetAttribute(MifConstStrings.Val, MifConstStrings.Regular);
			}
			XmlElement xfunderlining = xd.CreateElement(MifConstStrings.FUnderlining);
			if (fontFormat.Underline)
			{
				xfunderlining.SetAttribute(MifConstStrings.Val, MifConstStrings.FSingle);
			}
			else
			{
				xfunderlining.SetAttribute(MifConstStrings.Val, MifConstStrings.FNoUnderlining);
			}
			// Subscript is checked first, so a format marked both subscript and superscript comes
			// out as subscript.
			XmlElement xfposition = xd.CreateElement(MifConstStrings.FPosition);
			if (fontFormat.Subscript)
			{
				xfposition.SetAttribute(MifConstStrings.Val, MifConstStrings.FSubscript);
			}
			else if (fontFormat.Superscript)
			{
				xfposition.SetAttribute(MifConstStrings.Val, MifConstStrings.FSuperscript);
			}
			else
			{
				xfposition.SetAttribute(MifConstStrings.Val, MifConstStrings.FNormal);
			}

			xfont.AppendChild(xftag);
			xfont.AppendChild(xfweight);
			xfont.AppendChild(xfangle);
			xfont.AppendChild(xfunderlining);
			xfont.AppendChild(xfposition);

			// The first Read moves the node reader onto the Font root element, where ReadElement
			// expects to start; the font takes the next value of the shared id counter.
			MifFont mf = null;
			using (XmlNodeReader xr = new XmlNodeReader(xd))
			{
				xr.Read();
				mf = MifFont.ReadElement(xr, GetUniqueFontId, null);
			}
			// Dictionary.Add throws on a duplicate key, so the font ids must stay unique per
			// catalog.
			fontCollection.Add(mf.FontId, mf);
		}

		/// <summary>
		/// Collects additional information for png generation
		/// </summary>
		/// <param name="sourceXml"></param>
		/// <param name="fontCollection"></param>
		/// <param name="conditionCollection"></param>
		/// <param name="activeBoolCondCollectionExpr"></param>
		public void CollectInformation(string sourceXml,
			ref Dictionary<int, MifFont> fontCollection, ref List<MifCondition> conditionCollection, ref MifBoolCond activeBoolCondCollectionExpr, ref List<String> usedVariableFormats, ref List<String> usedXRefFormats,
			ref List<String> usedPgfs, ref List<String> usedElementDefs,
			MIF2Config config, ParagraphBasedImportOptions pbio)
		{
			// Single forward pass over the file; each case reads only its own element's subtree,
			// and the outer reader continues after it.
			using (var fileStream = fileSystem.File.OpenRead(sourceXml))
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(fileStream))
				{
					while (xmlTextReader.Read())
					{
						if (xmlTextReader.NodeType == XmlNodeType.Element)
						{
							string xmlNodeName = xmlTextReader.Name;
							switch (xmlNodeName)
							{
								// Reads every BoolCond in the catalog and keeps the first active
								// one, or else the last one read.
								case MifConstStrings.BoolCondCatalog:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										MifBoolCond tempBoolCond = null;
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.BoolCond)
											{
												MifBoolCond readBoolCond = MifBoolCond.ReadElement(xr);
												// Once an active entry is kept, later entries no
												// longer replace it; for example inactive A, active
												// B, active C keeps B.
												if (tempBoolCond == null || !tempBoolCond.Active)
												{
													tempBoolCond = readBoolCond;
												}
											}
										}

										// The first active BoolCond in the catalog is considered. If
										// it is active but could not be parsed, a warning is
										// logged and the previous expression is kept.
										if (tempBoolCond != null && tempBoolCond.Active)
										{
											// A failing expression leaves
											// activeBoolCondCollectionExpr as it was, which is why
											// it is passed by ref.
											if (tempBoolCond.CouldNotBeParsed)
											{
												pbio.ProgressListener.LogWarning(RentaZoResourceManager.Instance.GetString("Mif2Converter.ActiveBoolCondExpressionCouldNotBeParsed"));
											}
											else
											{
												activeBoolCondCollectionExpr = tempBoolCond;
											}
										}
									}
									break;
								// Every Condition in the catalog is appended, duplicates included.
								case MifConstStrings.ConditionCatalog:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.Condition)
											{
												MifCondition tempCond = MifCondition.ReadElement(xr);
												conditionCollection.Add(tempCond);
											}
										}
									}
									break;
								// Only switches hidden conditional text import on; a later value
								// other than Yes does not switch it back off.
								case MifConstStrings.DShowAllConditions:
									if (xmlTextReader.HasAttributes && xmlTextReader.GetAttribute(MifConstStrings.Val) == MifConstStrings.Yes)
									{
										config.ImportHiddenCondText = true;
									}
									break;
								// The subtree includes the ETag element itself, so its own Val is
								// recorded; the Contains check keeps the list free of duplicates.
								case MifConstStrings.ETag:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.ETag)
											{
												if (xr.MoveToAttribute(MifConstStrings.Val) && !usedElementDefs.Contains(xr.Value))
												{
													usedElementDefs.Add(xr.Value);
												}
											}
										}
									}
									break;
								// Each font gets the next value of the instance counter, so ids
								// continue across catalogs read by the same instance.
								case MifConstStrings.FontCatalog:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.Font)
											{
												MifFont tempFont = MifFont.ReadElement(xr, GetUniqueFontId, null);
												fontCollection.Add(tempFont.FontId, tempFont);
											}
										}
									}
									break;
								// Collects distinct VariableName values from Variable elements, in
								// first-seen order.
								case MifConstStrings.Variable:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.VariableName)
											{
                                                if (xr.MoveToAttribute(MifConstStrings.Val) && !usedVariableFormats.Contains(xr.Value))
                                                {
                                                    usedVariableFormats.Add(xr.Value);
                                                }
											}
										}
									}
									break;
								// Collects distinct XRefName values from XRef elements, in
								// first-seen order.
								case MifConstStrings.XRef:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.XRefName)
											{
												if (xr.MoveToAttribute(MifConstStrings.Val) && !usedXRefFormats.Contains(xr.Value))
												{
													usedXRefFormats.Add(xr.Value);
												}
											}
										}
									}
									break;
								// Collects distinct PgfTag values from Pgf elements, in first-seen
								// order.
								case MifConstStrings.Pgf:
									using (XmlReader xr = xmlTextReader.ReadSubtree())
									{
										while (xr.Read())
										{
											if (xr.Name == MifConstStrings.PgfTag)
											{
												if (xr.MoveToAttribute(MifConstStrings.Val) && !usedPgfs.Contains(xr.Value))
												{
													usedPgfs.Add(xr.Value);
												}
											}
										}
									}
									break;
							}
						}
					}
				}
			}

			// If font table is incomplete other importers create strange string lists, whitespaces can not be imported so missing fonts are added
			if (fontCollection.Values.Where(x => x.FTag == "Default ¶ Font").Count() == 0)
			{
				// Fonts with these five FTag values are added with default formats when the file
				// lacks them; only Bold and Emphasis get bold or italic set.
				addFontToFontCatalog(fontCollection, "Default ¶ Font", new FontFormat());
			}
			if (fontCollection.Values.Where(x => x.FTag == "Default Para Font").Count() == 0)
			{
				addFontToFontCatalog(fontCollection, "Default Para Font", new FontFormat());
			}
			if (fontCollection.Values.Where(x => x.FTag == "Bold").Count() == 0)
			{
				addFontToFontCatalog(fontCollection, "Bold", new FontFormat() { Bold = true });
			}
			if (fontCollection.Values.Where(x => x.FTag == "Emphasis").Count() == 0)
			{
				addFontToFontCatalog(fontCollection, "Emphasis", new FontFormat() { Italic = true });
			}
			if (fontCollection.Values.Where(x => x.FTag == "/").Count() == 0)
			{
				addFontToFontCatalog(fontCollection, "/", new FontFormat());
			}
		}

		/// <summary>
		/// Collect information about Texts (both simple Stirngs and TextLines), Frames and Tbls for further processing
		/// </summary>
		/// <param name="sourceXml"></param>
		/// <param name="mifElementStore"></param>
		public void StoreButNotReplaceTags(string sourceXml, ref MifElementStore mifElementStore)
		{
			// First only create all frames.
			using (var fileStream = fileSystem.File.OpenRead(sourceXml))
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(fileStream))
				{
					// Page type seen most recently inside the current Page; frames outside any
					// page get NotSet.
					MifPageType pageType = MifPageType.NotSet;
					while (xmlTextReader.Read())
					{
						switch (xmlTextReader.Name)
						{
							case MifConstStrings.Frame:
								// The whole Frame subtree is handed to MifFrame.ReadElement, so
								// nested frames come from frame.Frames rather than from this loop.
								XmlReader xmlSubTreeReader = xmlTextReader.ReadSubtree();
								xmlSubTreeReader.Read();
								MifFrame frame = MifFrame.ReadElement(xmlSubTreeReader);
								frame.ParentPageType = pageType;
								mifElementStore.FrameCollection.Add(frame);
								// Child frames follow their parent in FrameCollection and share
								// its page type; the third pass below relies on this order.
								foreach (MifFrame childFrame in frame.Frames)
								{
									childFrame.ParentPageType = pageType;
									mifElementStore.FrameCollection.Add(childFrame);
								}
								break;
							case MifConstStrings.PageType:
								// Enum.Parse takes the Val text as a MifPageType member name and
								// throws if it matches none.
								if (!string.IsNullOrEmpty(xmlTextReader.GetAttribute(MifConstStrings.Val)))
								{
									pageType = (MifPageType)Enum.Parse(typeof(MifPageType), xmlTextReader.GetAttribute(MifConstStrings.Val));
								}
								break;
							// Name is checked without a node type filter, so only the Page end tag
							// is meant to reset the type here.
							case MifConstStrings.Page:
								if (xmlTextReader.NodeType == XmlNodeType.EndElement)
								{
									pageType = MifPageType.NotSet;
								}
								break;
						}
					}
				}
			}

			// After then store page and textline information
			using (var fileStream = fileSystem.File.OpenRead(sourceXml))
			{
				// Second pass: each Page element becomes one entry in PageCollection, in document
				// order, which the third pass indexes by position.
				using (XmlTextReader xmlTextReader = new XmlTextReader(fileStream))
				{
					while (xmlTextReader.Read())
					{
						if (xmlTextReader.NodeType == XmlNodeType.Element)
						{
							string xmlNodeName = xmlTextReader.Name;
							switch (xmlNodeName)
							{
								case MifConstStrings.Page:
									XmlReader xmlSubTreeReader = xmlTextReader.ReadSubtree();
									xmlSubTreeReader.Read();
									MifPage Page = MifPage.ReadElement(xmlSubTreeReader);
									mifElementStore.PageCollection.Add(Page);
									break;
							}
						}
					}
				}
			}

			// Third pass: assigns every TextRect to the page or frame that encloses it and gives
			// it a document order.
			using (var fileStream = fileSystem.File.OpenRead(sourceXml))
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(fileStream))
				{
					// Shared order counter for TextLine and TextRect elements; for TextLine,
					// TextRect, TextRect the two rects get orders 1 and 2.
					int FrOrTbEle = 0;
					// Contains the current hierarchy of Frames and Pages in form of a stack
					// value of TextRectOrLineSource.Undefined is for Topmost Element handling
					List<TextRectOrLineSource> PageFrameHierarchy = new List<TextRectOrLineSource>();
					// The Undefined entry stays at the bottom, so Last() always has an element
					// even at the top level.
					PageFrameHierarchy.Add(TextRectOrLineSource.Undefined);
					int lastPageNumber = -1;
					int lastFrameNumber = -1;

					while (xmlTextReader.Read())
					{
						// Endelement updates the current PageFrameHierarchy position
						if (xmlTextReader.NodeType == XmlNodeType.EndElement)
						{
							switch (xmlTextReader.Name)
							{
								case MifConstStrings.Frame:
									// Pops only if the top matches, so an unbalanced end tag
									// cannot remove the wrong entry or the sentinel.
									if (PageFrameHierarchy.Last() == TextRectOrLineSource.Frame)
									{
										PageFrameHierarchy.RemoveAt(PageFrameHierarchy.Count - 1);
									}
									break;
								case MifConstStrings.Page:
									if (PageFrameHierarchy.Last() == TextRectOrLineSource.Page)
									{
										PageFrameHierarchy.RemoveAt(PageFrameHierarchy.Count - 1);
									}
									break;
							}
						}
						// Empty elements are skipped, because they produce no end element to pop
						// the stack and must not be counted.
						if (xmlTextReader.NodeType == XmlNodeType.Element && !xmlTextReader.IsEmptyElement)
						{
							string xmlNodeName = xmlTextReader.Name;
							switch (xmlNodeName)
							{
								// Elementstart updates the current PageFrameHierarchy position
								case MifConstStrings.Frame:
									PageFrameHierarchy.Add(TextRectOrLineSource.Frame);
									lastFrameNumber++;
									break;
								case MifConstStrings.Page:
									PageFrameHierarchy.Add(TextRectOrLineSource.Page);
									lastPageNumber++;
									break;
								// A TextLine is not stored here; it only advances the order shared
								// with TextRects.
								case MifConstStrings.TextLine:
									FrOrTbEle++;
									break;
								case MifConstStrings.TextRect:
									// Change current Element and its parent info
									XmlReader xmlSubTreeReader = xmlTextReader.ReadSubtree();
									xmlSubTreeReader.Read();
									MifTextRect textRect = MifTextRect.ReadElement(xmlSubTreeReader);
									textRect.OrderInDocument = FrOrTbEle++;
									// lastPageNumber counts Page start tags, so it matches the
									// position of the page added to PageCollection in the second
									// pass.
									if (PageFrameHierarchy.Last() == TextRectOrLineSource.Page && lastPageNumber >= 0)
									{
                                        mifElementStore.PageCollection[lastPageNumber].AddTextRect(textRect);
									}
									if (PageFrameHierarchy.Last() == TextRectOrLineSource.Frame && lastFrameNumber >= 0)
									{
										mifElementStore.FrameCollection[lastFrameNumber].AddTextRect(textRect);
									}
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Initial parse. General replace for special condition tags texts that rentaZo does not import well.
		/// Replace Element, Para, TextLine tags. Store
		/// </summary>
		/// <param name="sourceXml"></param>
		/// <param name="targetXml"></param>
		/// <param name="mifElementStore"></param>
		public void ReplaceAndStoreTags(string sourceXml, string targetXml,
			ref MifElementStore mifElementStore)
		{
			// One streaming pass copies the source to the target node by node while replacing
			// stored elements with Guid placeholders.
			using (var fileStream = fileSystem.File.OpenRead(sourceXml))
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(fileStream))
				{
					using (var outStream = fileSystem.File.Create(targetXml))
					{
						using (XmlTextWriter processedWriter = new XmlTextWriter(outStream, null))
						{
							processedWriter.Formatting = Formatting.Indented;
							// The first Read happens before the loop; later reads happen at the
							// bottom of the loop only when readerMovedForward is false.
							bool readSucceed = xmlTextReader.Read();

							// Set to true after a ReadElement call has consumed an element and
							// left the reader on the following node, so that node must not be
							// skipped by another Read.
							bool readerMovedForward = false;

							// Para index
							int paraStoreIndex = 0;
							// Element index
							int elementStoreIndex = 0;

							// Used while going trough Element, Para, TextLine tags
							TextRectOrLineSource textRectOrLineSource = TextRectOrLineSource.Undefined;
							// Lets a Frame end tag inside a Page put the source back to Page.
							bool insidePage = false;
							int pageIndex = -1;
							int frameIndex = -1;
							ParaSource paraSource = ParaSource.UnDefined;
                            // Id of the last TblID, or -1 after a TextFlow; copied to every
                            // following Para.
                            int lastSourceID = -1;
                            bool isFnote = false;
                            int fnoteId = -1;
							// Current hirarchy
							LastElementTracker structuralElementCounter = new LastElementTracker(2);
							ValidConditionDescriptor inConditions = new ValidConditionDescriptor();
							ValidConditionDescriptor openedParaLineCondition = new ValidConditionDescriptor();

							// We have to walk through all Para and otherwise unused tags
							// to make sure if we want to keep them. But we have to be sure
                            // that we always walk forward and don't enter to infinite loops.
                            // The while((readerMovedForward ? true : readSucceed) == true) is constructed this way
                            // because of this fact. Initially, we want it to read the first element. Later read the
                            // element only if we need this.
                            FontFormat paraFontFormat = new FontFormat();
                            FontFormat textLineFontFormat = new FontFormat();

							// Keeps going while either a ReadElement already advanced the reader
							// or the last Read succeeded.
							while ((readerMovedForward ? true : readSucceed) == true)
							{
								switch (xmlTextReader.NodeType)
								{
									case XmlNodeType.Element:
										// update current hierarchy information
										structuralElementCounter.IncrementCounter();
										switch (xmlTextReader.Name)
										{
											// Stored elements are written out only as a
											// placeholder element with their Guid; their content
											// lives in the MifElementStore.
											case MifConstStrings.ElementDef:
												MifElementDef newMifElementDef = MifElementDef.ReadElement(xmlTextReader, mifElementStore.GeneratedId);
												readerMovedForward = true;
												mifElementStore.ElementDefCollection.Add(newMifElementDef);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmqReplacedElementDef", MifConstStrings.Guid, newMifElementDef.Guid.ToString());
												break;
											case MifConstStrings.FNote:
                                                // Toggled on a non-empty start and again on the
                                                // matching end tag, so isFnote is true only between
                                                // them.
                                                if (!xmlTextReader.IsEmptyElement)
                                                {
                                                    isFnote = !isFnote;
                                                }
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
											case MifConstStrings.Frame:
												textRectOrLineSource = TextRectOrLineSource.Frame;
												frameIndex++;
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
                                            // An ID inside a footnote becomes the footnote id, or
                                            // -1 if it is not an integer; outside a footnote the
                                            // id is reset to -1.
                                            case "ID":
                                                if (isFnote)
                                                {
                                                    if (!int.TryParse(xmlTextReader.GetAttribute(MifConstStrings.Val), out fnoteId))
                                                    {
                                                        fnoteId = -1;
                                                    }
                                                    xmlTextReader.MoveToElement();
                                                }
                                                else
                                                {
                                                    fnoteId = -1;
                                                }
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
                                                break;
											// Written by hand instead of through writeElement: the
											// Val is recorded as an active condition and the
											// attributes are copied without the
											// WrappedStringBuilder step.
											case MifConstStrings.InCondition:
												readerMovedForward = false;
												processedWriter.WriteStartElement(xmlTextReader.Name);
												if (xmlTextReader.MoveToAttribute(MifConstStrings.Val))
												{
													inConditions.InConditionNames.Add(xmlTextReader.Value);
												}
												xmlTextReader.MoveToElement();
												// Iterating from the element covers all attributes,
												// Val included, so the output keeps the original
												// attribute set.
												while (xmlTextReader.MoveToNextAttribute())
												{
													processedWriter.WriteStartAttribute(xmlTextReader.Name);
													processedWriter.WriteValue(xmlTextReader.Value);
													processedWriter.WriteEndAttribute();
												}
												xmlTextReader.MoveToElement();
												if (xmlTextReader.IsEmptyElement)
												{
													processedWriter.WriteEndElement();
												}
												break;
											case MifConstStrings.Math:
												// Math shares elementStoreIndex with TextLine and
												// TextRect, so the three are ordered together.
												MifMath newMifMath = MifMath.ReadElement(xmlTextReader, mifElementStore, null, null);
												readerMovedForward = true;
												newMifMath.OrderInDocument = elementStoreIndex++;
												// Attached to the page or frame by its running
												// index; both indexes count start tags in this same
												// pass.
												if (textRectOrLineSource == TextRectOrLineSource.Page && pageIndex >= 0)
												{
													mifElementStore.PageCollection[pageIndex].AddMath(newMifMath);
												}
												if (textRectOrLineSource == TextRectOrLineSource.Frame && frameIndex >= 0)
												{
													mifElementStore.FrameCollection[frameIndex].AddMath(newMifMath);
												}
												mifElementStore.MathCollection.Add(newMifMath);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmQReplacedMathElement", MifConstStrings.Guid, newMifMath.Guid.ToString());
												break;
											// Page start marks later TextLine and Math as page
											// content until a Frame starts.
											case MifConstStrings.Page:
												textRectOrLineSource = TextRectOrLineSource.Page;
												pageIndex++;
												insidePage = true;
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
											case MifConstStrings.Para:
												// The Para reads with a copy of the current
												// paragraph format plus the live instance.
												MifPara newMifPara = MifPara.ReadElement(xmlTextReader, mifElementStore, paraFontFormat.Clone(), paraFontFormat);
												// A condition left open by the previous Para is
												// carried into this Para's first ParaLine.
												if (openedParaLineCondition.ConditionIsValid)
												{
													addInheritedConditionalElementToParaLine(newMifPara, openedParaLineCondition);
												}
												// Remembered for the next Para, so conditions
												// spanning paragraphs are inherited one Para at a
												// time.
												openedParaLineCondition = newMifPara.GetOpenedParaLineCondition();
												readerMovedForward = true;
												newMifPara.SourceName = paraSource;
												newMifPara.SourceID = lastSourceID;
                                                newMifPara.FNoteID = isFnote ? fnoteId : -1;
												newMifPara.OrderInDocument = paraStoreIndex;
												// Each Para gets its own copy of the active
												// InCondition names, or an empty list when no valid
												// condition is open.
												newMifPara.InConditions = inConditions.ConditionIsValid ? inConditions.CopyInConditionNames() : new List<string>();
												paraStoreIndex++;
                                                mifElementStore.ParaCollection.Add(newMifPara);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmqReplacedPara", MifConstStrings.Guid, newMifPara.Guid.ToString());
												break;
											// After storing the Pgf, its font settings are merged
											// into paraFontFormat, which later Para and TextLine
											// reads use.
											case MifConstStrings.Pgf:
												MifPgf newMifPgf = MifPgf.ReadElement(xmlTextReader, mifElementStore.GeneratedId);
												readerMovedForward = true;
												mifElementStore.PgfCollection.Add(newMifPgf);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmqReplacedPgf", MifConstStrings.Guid, newMifPgf.Guid.ToString());
                                                XmlDocument xd;
                                                // The Pgf is turned back into an XmlDocument because
                                                // the font format helper reads XML.
                                                newMifPgf.ConvertMifElementToXmlDocument(out xd);
                                                fontFormatHelper.GetFontFormatsFromPgf(xd, paraFontFormat);

                                                // Until the first TextLine is stored, text lines
                                                // start from a copy of the paragraph format; after
                                                // that the format is not replaced here.
                                                if (mifElementStore.TextLineCollection.Count == 0)
                                                {
                                                    textLineFontFormat = paraFontFormat.Clone();
                                                }
												break;
											case MifConstStrings.PgfTag:
                                                // Loads the tagged paragraph format from the stored
                                                // catalog into the current paragraph format before
                                                // the tag is copied to the output.
                                                fontFormatHelper.GetFontFormatsFromPgfCatalog(xmlTextReader.GetAttribute(MifConstStrings.Val), mifElementStore, paraFontFormat);
                                                xmlTextReader.MoveToElement();
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
											case MifConstStrings.Row:
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												// This condition is only used for TblID, but it is important when
												// the TblID is next to a row and did not belong to anything
												structuralElementCounter.ItsAnIterestingElement();
												break;
											case MifConstStrings.TblID:
												paraSource = ParaSource.Tbl;
												// On a non-integer Val, TryParse sets lastSourceID
												// to 0, not -1.
												int.TryParse(xmlTextReader.GetAttribute(MifConstStrings.Val), out lastSourceID);
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
											// Paragraphs after a TextFlow carry source TextFlow
											// and id -1 until the next TblID.
											case MifConstStrings.TextFlow:
												paraSource = ParaSource.TextFlow;
												lastSourceID = -1;
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
											case MifConstStrings.TextLine:
												// textLineFontFormat is passed as the live instance,
												// so the TextLine read can change the format seen by
												// later lines.
												MifTextLine newMifTextLine = MifTextLine.ReadElement(xmlTextReader, mifElementStore, textLineFontFormat, paraFontFormat.Clone());
												readerMovedForward = true;
												newMifTextLine.OrderInDocument = elementStoreIndex++;
												if (textRectOrLineSource == TextRectOrLineSource.Page && pageIndex >= 0)
												{
													mifElementStore.PageCollection[pageIndex].AddTextLine(newMifTextLine);
												}
												if (textRectOrLineSource == TextRectOrLineSource.Frame && frameIndex >= 0)
												{
													mifElementStore.FrameCollection[frameIndex].AddTextLine(newMifTextLine);
												}
                                                mifElementStore.TextLineCollection.Add(newMifTextLine);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmqReplacedTextLine", MifConstStrings.Guid, newMifTextLine.Guid.ToString());
												break;
											case MifConstStrings.TextRect:
												// TextRect only takes an order slot here; it is
												// copied unchanged and was stored by
												// StoreButNotReplaceTags.
												elementStoreIndex++;
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
											case MifConstStrings.VariableFormat:
												MifVariableFormat newMifVariableFormat = MifVariableFormat.ReadElement(xmlTextReader, mifElementStore.GeneratedId);
												readerMovedForward = true;
												mifElementStore.VariableCollection.Add(newMifVariableFormat);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmqReplacedVariableFormat", MifConstStrings.Guid, newMifVariableFormat.Guid.ToString());
												break;
											case MifConstStrings.XRefFormat:
												MifXRefFormat newMifXRefFormat = MifXRefFormat.ReadElement(xmlTextReader, mifElementStore.GeneratedId);
												readerMovedForward = true;
												mifElementStore.XRefCollection.Add(newMifXRefFormat);
												mifImportHelper.WriteElementWithAttribute(processedWriter, "mmqReplacedXRefFormat", MifConstStrings.Guid, newMifXRefFormat.Guid.ToString());
												break;
											default:
												writeElement(xmlTextReader, processedWriter, ref readerMovedForward);
												break;
										}
										break;
									// Text, comments and CDATA are copied as they are, and the
									// next Read follows.
									case XmlNodeType.Text:
										readerMovedForward = false;
										processedWriter.WriteString(xmlTextReader.Value);
										break;
									case XmlNodeType.Comment:
										readerMovedForward = false;
										processedWriter.WriteComment(xmlTextReader.Value);
										break;
									case XmlNodeType.CDATA:
										readerMovedForward = false;
										processedWriter.WriteCData(xmlTextReader.Value);
										break;
									// A Row end clears the active InCondition names, so conditions
									// do not reach paragraphs beyond the row.
									case XmlNodeType.EndElement:
                                        if (xmlTextReader.Name == MifConstStrings.Row)
                                        {
                                            inConditions.InConditionNames.Clear();
                                        }
										// Closes the footnote state opened at the FNote start tag.
										if (xmlTextReader.Name == MifConstStrings.FNote)
										{
                                            isFnote = !isFnote;
                                        }
										if (xmlTextReader.Name == MifConstStrings.Page)
										{
											insidePage = false;
										}
										// Leaving a frame inside a page attributes later content
										// to the page again; outside a page the source stays
										// Frame.
										if (xmlTextReader.Name == MifConstStrings.Frame)
										{
											if (insidePage)
											{
												textRectOrLineSource = TextRectOrLineSource.Page;
											}
										}
										readerMovedForward = false;
										// Always writes a separate end tag, even for elements that
										// had no content.
										processedWriter.WriteFullEndElement();
										break;
									case XmlNodeType.Whitespace:
									case XmlNodeType.SignificantWhitespace:
									case XmlNodeType.XmlDeclaration:
										readerMovedForward = false;
										break;
									// Any other node type, such as a processing instruction or a
									// document type, stops the conversion with an exception.
									default:
										throw new Exception("Unexpexted nodetype");
								}

                                // Reads the next node only if the handler did not already advance
                                // the reader.
                                if (!readerMovedForward)
                                {
                                    readSucceed = xmlTextReader.Read();
                                }
							}
						}
					}
				}
			}
		}

		#region Static methods and helper classes
		/// <summary>
		/// Copies the start tag and attributes of the current element; content and end tag come
		/// from later loop iterations.
		/// </summary>
		private void writeElement(XmlTextReader textReader, XmlTextWriter writer, ref bool readerMovedForward)
		{
			// The reader may be on an attribute after GetAttribute or MoveToAttribute, so it is
			// moved back to the element first.
			textReader.MoveToElement();
			// Read before moving to the attributes, because IsEmptyElement is only valid while the
			// reader is on the element.
			bool isEmptyElem = textReader.IsEmptyElement;
			readerMovedForward = false;
			writer.WriteStartElement(textReader.Name);
            bool isVariableTag = false;
            // For element names in ImportedElements, every attribute value is passed through
            // WrappedStringBuilder before it is written.
            if (ImportedElements.Contains(textReader.Name))
            {
                isVariableTag = true;
            }
            while (textReader.MoveToNextAttribute())
            {
                writer.WriteStartAttribute(textReader.Name);
				if(isVariableTag)
				{
                    WrappedStringBuilder newValue = new WrappedStringBuilder(textReader.Value, false);
                    writer.WriteValue(newValue.ToString());
				}
				else
				{
                    writer.WriteValue(textReader.Value);
                }
                writer.WriteEndAttribute();
            };
            // An empty element yields no EndElement node, so it is closed here; non-empty elements
            // are closed when their end tag arrives.
            if (isEmptyElem)
            {
                writer.WriteEndElement();
            }
		}

        /// <summary>
        /// Prepends a Conditional with one InCondition per inherited name to the first ParaLine of
        /// the Para; a Para without ParaLine is left unchanged.
        /// </summary>
        private void addInheritedConditionalElementToParaLine(MifElement currentPara, ValidConditionDescriptor inheritedConditionForParaLine)
        {
            if (!inheritedConditionForParaLine.ConditionIsValid)
            {
                return;
            }
            // Only the first child named ParaLine receives the condition.
            MifElement paraLine = (MifElement)currentPara.Children.Find(x => x.Name == MifConstStrings.ParaLine);
            if (paraLine != null)
            {
                MifElement conditional = new MifElement(MifConstStrings.Conditional, string.Empty);
                foreach (string condition in inheritedConditionForParaLine.InConditionNames)
                {
                    conditional.Children.Add(new MifElement(MifConstStrings.InCondition, condition));
                }
                // Inserted at index 0 so the inherited condition comes before any content of the
                // line.
                paraLine.Children.Insert(0, conditional);
            }
        }
		/// <summary>
		/// Remembers whether a marked element was seen within the last delta element starts.
		/// </summary>
		private class LastElementTracker
		{
			private int counter;
			/// <summary>
			/// Number of later elements that still count as following the marked one;
			/// ReplaceAndStoreTags uses 2.
			/// </summary>
			private int delta = 1;
			private bool lastElementWasInteresting;

			public LastElementTracker(int delta = 1)
			{
				this.delta = delta;
			}

			/// <summary>
			/// Marks the current element and restarts the count at 0.
			/// </summary>
			public void ItsAnIterestingElement()
			{
				lastElementWasInteresting = true;
				counter = 0;
			}
			/// <summary>
			/// The counter stops at delta + 1 so it cannot overflow; with delta 2 a mark survives
			/// two increments and is cleared on the third.
			/// </summary>
			public void IncrementCounter()
			{
				if (counter < delta + 1)
				{
					counter++;
				}
				if (counter > delta)
				{
					lastElementWasInteresting = false;
				}
			}

			/// <summary>
			/// True only while a mark exists and no more than delta elements have started since it.
			/// </summary>
			public bool LastElementWasInteresting { get { return (counter <= delta) && lastElementWasInteresting; } }
		}
		#endregion
	}
}
