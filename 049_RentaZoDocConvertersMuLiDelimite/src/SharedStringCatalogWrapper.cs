using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Common;
using Bridarix.Utils;
using System.Xml.Linq;
using RentaZo.Common;
using System.Text;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
	internal class SharedStringCatalogWrapper
	{
		#region Fields and consts

		private XmlDocument stringsDoc;
		private List<XmlElement> siElements;
		private bool wasUnknownRprIdWarningMessageAlreadyLogged = false;
		private static List<string> wyswygFormattingFlagTags = new List<string>() { "b", "i", "u", "vertAlign" };
		private string ssiNamespaceURI;
		private readonly IFileSystem fileSystem;

		internal int DefinedSICount
		{
			get { return this.siElements.Count; }
		}

		public string SSINamespaceURI
		{
			get { return this.ssiNamespaceURI; }
		}

		public CellStyleInfos CellStyleInfos
		{
			get { return this.cellStyleInfos; }
		}

		private CellStyleInfos cellStyleInfos = new CellStyleInfos();
		#endregion

		#region Public methods

		internal SharedStringCatalogWrapper(string stringsPath)
		{
			this.fileSystem = DocConverterFileSystem.Default;

			stringsDoc = new XmlDocument();
			stringsDoc.PreserveWhitespace = true;
			using (var stringsStream = fileSystem.File.OpenRead(stringsPath))
			{
				stringsDoc.Load(stringsStream);
			}
			// The order matters. cleanupSharedStrings fills siElements and strips whitespace
			// nodes, so uniteRuns sees only element children and its child count can be compared
			// with the rPr count. uniteRuns only replaces children inside each si, so the cached
			// si references stay valid.
			cleanupSharedStrings(stringsDoc);
			uniteRuns(stringsDoc);
			this.ssiNamespaceURI = stringsDoc.GetElementsByTagName("sst")[0].NamespaceURI;
		}


		/// <summary>
		/// Should call it once the sharedStringComultationState is closed.
		/// </summary>
		internal void UpdateCountsInDom()
		{
			// Both count and uniqueCount are set to the number of si entries. The check first
			// confirms that the cached list and the sst children still match one to one, so every
			// append has gone through this wrapper.
			if (this.siElements.Count != stringsDoc.GetElementsByTagName("sst")[0].ChildNodes.Count)
			{
				throw new Exception("SI caching out of sinc.");
			}
			((XmlElement)stringsDoc.GetElementsByTagName("sst")[0]).SetAttribute("count", this.siElements.Count.ToString());
			((XmlElement)stringsDoc.GetElementsByTagName("sst")[0]).SetAttribute("uniqueCount", this.siElements.Count.ToString());
		}

		internal void UpdateCellStyleInfos(CellStyleInfos cellStyles)
		{
			this.cellStyleInfos = cellStyles;
		}

		internal void WriteToPath(string stringsPath)
		{
			using (var stringsStream = fileSystem.File.Create(stringsPath))
			{
				using (XmlTextWriter writer = new XmlTextWriter(stringsStream, null))
				{
					this.stringsDoc.WriteTo(writer);
				}
			}
		}

		internal void AddNewEntryToSharedStrings(CellText value, StructureCatalog rprCatalog, bool maintainInlineFormatting, IProgressContext progressContext, int styleId = 0)
		{
			XmlElement si = null;
			if (maintainInlineFormatting && value.HasInlineFormatting)
			{
				si = createFormattedSharedString(value, rprCatalog, styleId, progressContext);
			}
			else
			{
				// Content:
				si = this.stringsDoc.CreateElement("si", this.SSINamespaceURI);
				XmlElement t = this.stringsDoc.CreateElement("t", this.SSINamespaceURI);
				t.InnerText = value.PlainText;
				addXmlSpacePreserveIfNeeded(t);
				si.AppendChild(t);
			}

			// Insert the new si in the DOM Top:
			this.stringsDoc.GetElementsByTagName("sst")[0].AppendChild(si);
			// The cached list must grow in step with the DOM, which UpdateCountsInDom checks.
			this.siElements.Add(si);
		}

		internal void DuplicateSIElement(int index)
		{
			XmlElement newElement = (XmlElement)this.siElements[index].CloneNode(true);
			this.stringsDoc.GetElementsByTagName("sst")[0].AppendChild(newElement);
			// The copy is appended at the end, so its index equals the previous DefinedSICount.
			this.siElements.Add(newElement);
		}

		internal string GetPlainTextFromSharedStringsEntry(int idx, out bool hasInlineFormatting)
		{
			// The entry counts as formatted when its first child is anything other than a direct
			// t. An empty si counts as unformatted and returns an empty string.
			hasInlineFormatting = this.siElements[idx].FirstChild != null && this.siElements[idx].FirstChild.Name != "t";
			StringBuilder sb = new StringBuilder();
			foreach (XmlElement node in this.siElements[idx].ChildNodes)
			{
				// rPh children are skipped so their text is not added to the cell text.
				if (node.Name == "rPh")
				{
					continue;
				}
				sb.Append(node.InnerText);
				// A plain entry takes its text only from the first non-rPh child.
				if (!hasInlineFormatting)
				{
					break;
				}
			}
			return sb.ToString();
		}

		internal void ChangeTextInSI(int indexInFile, CellText newValue, StructureCatalog rprCatalog,
			bool maintainInlineFormatting, int styleId, IProgressContext progressContext)
		{
			XmlElement si = this.siElements[indexInFile];
			if (maintainInlineFormatting && newValue.HasInlineFormatting)
			{
				// Formatted shared string is needed:
				XmlElement formattedSsi = createFormattedSharedString(
					newValue, rprCatalog, styleId, progressContext);

				// Remove children:
				si.RemoveAll();

				// Copy children:
				foreach (XmlNode child in formattedSsi.ChildNodes)
				{
					si.AppendChild(child.CloneNode(true));
				}
			}
			else
			{
				// No inline formatting needed:
				// If the original has inline formatting then replace it with a simple shared string.
				if (si.ChildNodes.Count > 1 && si.ChildNodes[0].Name != "t")
				{
					// Remove children:
					si.RemoveAll();

					// Create new simple shared string element:
					XmlElement t = this.stringsDoc.CreateElement("t", this.SSINamespaceURI);

					// Add 'preserve' attribute if needed:
					if (newValue.PlainText.Trim().Length != newValue.PlainText.Length)
					{
						this.putPreserveAttribute(t);
					}

					// Fill created element with text:
					t.InnerText = newValue.PlainText;

					// Add the created element to si element
					si.AppendChild(t);
				}
				else
				{
					// Only a direct t, or a first run made of either t alone or rPr followed by t,
					// has its text replaced. Any other shape throws.
					XmlNode textNode = null;
					if (si.ChildNodes[0].Name == "t")
					{
						textNode = si.ChildNodes[0];
					}
					else if (si.ChildNodes[0].Name == "r")
					{
						// Found inline formatting in original:
						// Normal formatted shared string content:
						if (si.ChildNodes[0].ChildNodes.Count == 1 && si.ChildNodes[0].ChildNodes[0].Name == "t")
						{
							textNode = si.ChildNodes[0].ChildNodes[0];
						}
						else if (si.ChildNodes[0].ChildNodes.Count == 2 && si.ChildNodes[0].ChildNodes[0].Name == "rPr" && si.ChildNodes[0].ChildNodes[1].Name == "t")
						{
							textNode = si.ChildNodes[0].ChildNodes[1];
						}
					}

					// Check for unknown structure:
					if (textNode == null)
					{
						throw new ApplicationException("Unexpected run structure");
					}

					// Add 'preserve' attribute if needed:
					if (newValue.PlainText.Trim().Length != newValue.PlainText.Length)
					{
						this.putPreserveAttribute((XmlElement)textNode);
					}

					// Fill 't' element with new text:
					textNode.InnerText = newValue.PlainText;
				}
			}
		}

		private void putPreserveAttribute(XmlElement elem)
		{
			// Overwrite an existing 'xml:space' value or add a new attribute:
			if (elem.HasAttribute("xml:space"))
			{
				elem.Attributes.GetNamedItem("xml:space").Value = "preserve";
				return;
			}
			elem.SetAttribute("xml:space", "preserve");
		}

		/// <summary>
		/// Builds the inline-tag ranges and the bold/italic/underline/vertAlign flag ranges for one
		/// si. Offsets are counted in characters of each run's first t.
		/// </summary>
		internal ExtraCellInfo CreateExtraCellInfo(string plainText, string cellIndex, int idx, StructureCatalog rprCatalog, int styleId, bool hasInlineFormatting, int sheetIndex)
		{
			// Information required to build WYSIWYG 'extra' attributes in the output mlif:
			List<FormattingInlineTagRange> iTags = new List<FormattingInlineTagRange>();
			List<FormattingFlagsRange> fTags = new List<FormattingFlagsRange>();

			// Temporary structures:
			TransUnitElement singleRpr = null;
			FormattingFlags formattingFlags = FormattingFlags.Default;

			// Parse current si:
			XDocument siDoc = XDocument.Load(new XmlNodeReader(this.siElements[idx]));
			XNamespace ns = siDoc.Root.Name.Namespace;
			IEnumerable<XElement> runs = siDoc.Descendants(ns + "r");

			// runningPosition moves forward by each run's text length. For example, runs "Hel" and
			// "lo" give the ranges 0-3 and 3-5.
			int runningPosition = 0;
			if (!runs.Any())
			{
				// Empty run structure (with 't' tag directly attached to 'si').
				// Build single rpr for all extra information:
				singleRpr = createRprFromStyle(styleId, formattingFlags);

				// Add in-line formatting if found in source:
				List<XElement> ts = siDoc.Descendants(ns + "t").ToList();
				if (ts.Any())
				{
					addFormattingTags(
						rprCatalog,
						iTags,
						fTags,
						IntRange.CreateFromStartLength(runningPosition, ts[0].Value.Length),
						formattingFlags,
						singleRpr,
						hasInlineFormatting);
				}
			}
			else
			{
				// Run structure: We will check for 'rPr' elements in each run tags:
				foreach (var run in runs)
				{
					List<XElement> ts = run.Descendants(ns + "t").ToList();
					if (!ts.Any())
					{
						// Unexpected 'r' element without 't' element.
						continue;
					}

					// Found a 'r' element with a 't' element:
					XElement rpr = null;
					singleRpr = new TransUnitElement("rPr", null, false, null);
					// Flags are reset for each run, and setFormattingFlag fills in this same
					// object. Each run therefore reports only its own formatting.
					formattingFlags = FormattingFlags.Default;

					// Read style information from 'rPr' element:
					List<XElement> rPrs = run.Descendants(ns + "rPr").ToList();
					if (rPrs.Any())
					{
						// 'rPr' element is found:
						rpr = rPrs[0];

						// Check wysIwyg flags:
						foreach (var element in rpr.Elements())
						{
							if (wyswygFormattingFlagTags.Contains(element.Name.LocalName))
							{
								// Found wysIwyg flag.
								setFormattingFlag(
									element.Name.LocalName,
									element.Attribute("val")?.Value,
									formattingFlags);

								// If underlined flag set ripps double element and continue:
								if (element.Name.LocalName == "u" && element.Attribute("val")?.Value == "double")
								{
									// NOP
								}
								else
								{
									continue;
								}
							}

							// Every rPr child that is not a flag is copied into the tag structure
							// in the shared-strings namespace.
							TransUnitElement tue = new TransUnitElement(
									element.Name.LocalName,
									this.SSINamespaceURI,
									element.IsEmpty,
									null);
							foreach (var attribute in element.Attributes())
							{
								tue.AddAttribute(new TransUnitAttribute(
									attribute.Name.LocalName,
									this.SSINamespaceURI,
									attribute.Value
									));
							}
							singleRpr.AddElement(tue);
						}
					}
					else
					{
						// 'rPr' element is not found:
						singleRpr = createRprFromStyle(styleId, formattingFlags);
					}

					// Add formatting info:
					addFormattingTags(
						rprCatalog,
						iTags,
						fTags,
						IntRange.CreateFromStartLength(runningPosition, ts[0].Value.Length),
						formattingFlags,
						singleRpr,
						hasInlineFormatting);

					runningPosition += ts[0].Value.Length;
				}
			}

			// Normalize formatting inline tags:
			iTags = this.normalizeFormattingInlineTagRanges(iTags, plainText);

			ExtraCellInfo eci = new ExtraCellInfo(sheetIndex, cellIndex, -1, -1);
			eci.FormattingInlineTags = iTags;
			eci.FormattingFlagsTags = fTags;
			return eci;
		}

		/// <summary>
		/// Builds a run rPr from the cell style. Flag children only update formattingFlags, which
		/// the caller shares, and are left out of the result. A double underline is the one flag
		/// element that is kept.
		/// </summary>
		private TransUnitElement createRprFromStyle(int styleId, FormattingFlags formattingFlags)
		{
			// Create a rectangle TUE for the whole rPr
			TransUnitElement rpr = this.getrPrFromStyle(styleId);
			TransUnitElement rectangleTue = new TransUnitElement(
					rpr.LocalName,
					this.SSINamespaceURI,
					rpr.IsEmpty,
					null);

			// Place the child elements of the rPr inside the rectangle:
			// Split child elements in two groups: wysIwyg formatting flags and in-line formatting elements.
			foreach (var child in rpr.Childs)
			{
				if (child is TransUnitElement)
				{
					// Check wysIwyg flags:
					TransUnitElement tueChild = child as TransUnitElement;
					if (wyswygFormattingFlagTags.Contains(tueChild.LocalName))
					{
						// Found wysIwyg flag.
						setFormattingFlag(
							tueChild.LocalName,
							tueChild.Attributes.FirstOrDefault(a => a.LocalName == "val")?.Value,
							formattingFlags);

						// If underlined flag set ripps double element and continue:
						if (tueChild.LocalName == "u" && tueChild.Attributes.FirstOrDefault(a => a.LocalName == "val")?.Value == "double")
						{
							// NOP
						}
						else
						{
							continue;
						}
					}

					TransUnitElement tue = new TransUnitElement(
							tueChild.LocalName,
							this.SSINamespaceURI,
							tueChild.IsEmpty,
							null);
					foreach (var attribute in tueChild.Attributes)
					{
						tue.AddAttribute(new TransUnitAttribute(
							attribute.LocalName,
							this.SSINamespaceURI,
							attribute.Value
							));
					}
					rectangleTue.AddElement(tue);
				}
			}
			return rectangleTue;
		}

		private TransUnitElement getrPrFromStyle(int styleId)
		{
			// Set up 'rPr' with the information from the cellstyles.xml file:
			TransUnitElement rPr = new TransUnitElement("rPr", null, false, null);

			var tempRPr = this.cellStyleInfos.CellStyles.GetrPrForStyle(styleId);
			if (tempRPr != null)
			{
				rPr = tempRPr;

				// Check for possible 'name' element duplication conflict:
				// Run('rPr') should have 'rFont' element instead of 'name' and 'sz':
				TransUnitElement nameTue = (TransUnitElement)tempRPr.Childs.Find(c => c is TransUnitElement && ((TransUnitElement)c).LocalName == "name");
				if (nameTue != null)
				{
					nameTue.RenameTag("rFont");
				}
			}
			return rPr;
		}

		/// <summary>
		/// For example, with plainText "Hello" and two ranges of tag id 2 at 0-3 and 3-5, the
		/// merged range is 0-5. That covers the whole text, so no inline tag is kept. A list with
		/// zero or one range is returned as it is.
		/// </summary>
		private List<FormattingInlineTagRange> normalizeFormattingInlineTagRanges(List<FormattingInlineTagRange> iTags, string plainText)
		{
			if (iTags.Count <= 1)
			{
				return iTags;
			}

			List<FormattingInlineTagRange> normList = new List<FormattingInlineTagRange>();
			for (int i = 0; i < iTags.Count; i++)
			{
				FormattingInlineTagRange currIr = null;
				FormattingInlineTagRange nextIr = null;
				currIr = iTags[i];
				bool foundSeq = false;

				// Normalize adjecent InlineRange:
				if (i + 1 < iTags.Count)
				{
					nextIr = iTags[i + 1];

					// First serie we need to check is:
					// <startInlineTag id="2"/>
					// <xliff:cp code="2"/>
					// <endInlineTag id="2"/>

					// Walk through of the same id tags' sequences:
					while (i + 1 < iTags.Count && currIr.Name == iTags[i + 1].Name && currIr.Id == iTags[i + 1].Id)
					{
						foundSeq = true;
						nextIr = iTags[i + 1];
						i++;
					}

					// Merge items of sequence:
					if (foundSeq)
					{
						if (currIr.Range.Start == 0 && nextIr.Range.End == plainText?.Length)
						{
							continue;
						}
						normList.Add(new FormattingInlineTagRange(IntRange.CreateFromStartEnd(currIr.Range.Start, nextIr.Range.End), currIr.Name, currIr.Id));
						continue;
					}
				}

				// Skip fully covered tags:
				if (currIr.Range.Start == 0 && currIr.Range.End == plainText?.Length)
				{
					continue;
				}

				// Add formatting inline range to normalized list:
				normList.Add(currIr);
			}
			return normList;
		}

		private static void addFormattingTags(StructureCatalog rprCatalog, List<FormattingInlineTagRange> iTags, List<FormattingFlagsRange> fTags, IntRange range, FormattingFlags formattingFlags, TransUnitElement tue, bool hasInlineFormatting)
		{
			if (hasInlineFormatting)
			{
				TransUnitElement transElement = null;

				// Drop wysIwyg tags from rPr (this is ensured in catalog):
				dropWysWygFormattingTagsFromRpR(tue);

				// No item in catalog:
				if (!rprCatalog.ContainsStructure(tue))
				{
					rprCatalog.CatalogizeStructure(tue);
				}

				// Get a placeholder id:
				transElement = rprCatalog.GetReplacementTagForStructure(tue);
				iTags.Add(new FormattingInlineTagRange(range, transElement.Name, transElement.GetAttributeValue("id")));
			}
			// A flag range is recorded only when some flag differs from the default, and this
			// happens even when inline formatting is off.
			if (!formattingFlags.IsDefault)
			{
				fTags.Add(new FormattingFlagsRange(range, formattingFlags));
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Walks the translated characters and emits one run per stretch that has the same flags. A
		/// stretch also ends before an inline tag and at the last character.
		/// </summary>
		private XmlElement createFormattedSharedString(CellText text,
			StructureCatalog rprCatalog, int styleId, IProgressContext progressContext)
		{
			StringBuilder sb = new StringBuilder();
			XmlElement newSi = this.stringsDoc.CreateElement("si", this.SSINamespaceURI);

			// Iterate chars:
			string currRprId = null;
			FormattingFlags currFlags = null;
			for (int i = 0; i < text.Text.Chars.Count; i++)
			{
				SectionChar c = text.Text.Chars[i];
				if (c.Char != null)
				{
					// Append char to text buffer:
					sb.Append(c.Char);
					currFlags = StaticMethods.GetFormattingFlagsFromChar(c);

					// If next char has different flags than append sb to new si:
					if (i < text.Text.Chars.Count - 1)
					{
						SectionChar nextChar = text.Text.Chars[i + 1];
						FormattingFlags nextFlags = StaticMethods.GetFormattingFlagsFromChar(nextChar);
						// Flushing here when the next character's flags differ means that run gets
						// the current character's flags. Those are applied per run in
						// appendWysWygFormattingTag.
						if (!currFlags.Equals(nextFlags))
						{
							this.appendTextToSharedString(sb, newSi, rprCatalog, currRprId, styleId, c, progressContext);
						}
					}


					// If next item is not a text or char item or if this is the last char item, then use the character buffer to:
					// Create a 'r' element that contains a connected 'rPr'/'t' pair.
					// and fill 't' with the contents of the character buffer:
					if (sb.Length != 0 && (i >= text.Text.Chars.Count - 1 || text.Text.Chars[i + 1].ITag != null))
					{
						this.appendTextToSharedString(sb, newSi, rprCatalog, currRprId, styleId, c, progressContext);
					}
				}
				else if (c.ITag != null)
				{
					// An inline start tag selects the rPr through the value of its first
					// attribute. An end tag switches back to the cell style for the characters
					// that follow.
					if (c.ITag.TagType == SectionTag.Types.Close)
					{
						currRprId = null;
					}
					else if (c.ITag.Attributes.Any())
					{
						currRprId = c.ITag.Attributes[0].Value;
					}
				}
			}

			return newSi;
		}

		private void appendTextToSharedString(
			StringBuilder sb,
			XmlElement si, StructureCatalog rprCatalog,
			string rprId, int styleId,
			SectionChar c, IProgressContext progressContext)
		{
			XmlElement rpr = null;
			// When the id is missing from the catalog, the run is written without an rPr. The
			// warning is logged at most once for each wrapper instance.
			if (rprId != null)
			{
				TransUnitElement tue = rprCatalog.GetStructure(rprId) as TransUnitElement;
				if (tue == null)
				{
					// Log warning message only once, on which rPr id was not found in the catalog:
					if (!this.wasUnknownRprIdWarningMessageAlreadyLogged && progressContext != null)
					{
						var msg = string.Format(RentaZoResourceManager.Instance.GetString("SharedStringCatalogWrapper.UnknownRprId"), sb?.ToString());
						progressContext.LogWarningLocalized(
							ExceptionMessageSources.Code,
							msg);

                        this.wasUnknownRprIdWarningMessageAlreadyLogged = true;
					}
				}
				else
				{
					// Each run gets a new rPr element. The catalog structure is only read, not
					// attached.
					rpr = this.buildRprDom(tue, c);
				}
			}
			else
			{
				// Use default:
				rpr = this.buildRprDom(this.getrPrFromStyle(styleId), c);
			}

			// Create 'r' element
			XmlElement r = stringsDoc.CreateElement("r", SSINamespaceURI);
			if (rpr != null)
			{
				r.AppendChild(rpr);
			}

			// Create 't' element
			XmlElement t = stringsDoc.CreateElement("t", SSINamespaceURI);
			t.InnerText = sb.ToString();
			this.addXmlSpacePreserveIfNeeded(t);
			r.AppendChild(t);

			// Reset content of text buffer:
			sb.Clear();

			// Append created 'r' element to the new si element:
			si.AppendChild(r);
		}

		private XmlElement buildRprDom(TransUnitElement rprTue, SectionChar c)
		{
			XmlElement rpr = this.stringsDoc.CreateElement("rPr", this.SSINamespaceURI);
			foreach (var tc in rprTue.Childs)
			{
				if (tc is TransUnitElement)
				{
					TransUnitElement tueChild = tc as TransUnitElement;
					XmlElement currChild = stringsDoc.CreateElement(tueChild.Name, this.SSINamespaceURI);
					foreach (var tua in tueChild.Attributes)
					{
						XmlAttribute r = stringsDoc.CreateAttribute(tua.Name);
						r.Value = tua.Value;
						currChild.Attributes.Append(r);
					}
					rpr.AppendChild(currChild);
				}
			}
			this.appendWysWygFormattingTag(rpr, c);
			return rpr;
		}

		/// <summary>
		/// Flag elements from the catalog or the style are replaced by the flags of the character
		/// that closes the run. This way the translated formatting wins over the stored formatting.
		/// </summary>
		private void appendWysWygFormattingTag(XmlElement rpr, SectionChar c)
		{
			// First remove old wysIwyg flags:
			removeChildFromRpr(rpr, "b");
			removeChildFromRpr(rpr, "i");
			removeChildFromRpr(rpr, "u");
			removeChildFromRpr(rpr, "vertAlign");

			// Append wysIwyg flags:
			if (c.FmtBold)
			{
				rpr.AppendChild(stringsDoc.CreateElement("b", SSINamespaceURI));
			}
			if (c.FmtItalic)
			{
				rpr.AppendChild(stringsDoc.CreateElement("i", SSINamespaceURI));
			}
			if (c.FmtUnderline)
			{
				rpr.AppendChild(stringsDoc.CreateElement("u", SSINamespaceURI));
			}
			// When both are set, subscript takes precedence.
			if (c.FmtSub || c.FmtSuper)
			{
				XmlElement vertAlign = stringsDoc.CreateElement("vertAlign", SSINamespaceURI);
				XmlAttribute val = stringsDoc.CreateAttribute("val");
				val.Value = c.FmtSub ? "subscript" : "superscript";
				vertAlign.Attributes.Append(val);
				rpr.AppendChild(vertAlign);
			}
		}

		private static void removeChildFromRpr(XmlElement rpr, string localName)
		{
			// Returns after the first match, so the node list is not changed while it is being
			// enumerated. Only one matching child is removed.
			foreach (XmlNode child in rpr.ChildNodes)
			{
				if (child.LocalName == localName)
				{
					rpr.RemoveChild(child);
					return;
				}
			}
		}

		private static void dropWysWygFormattingTagsFromRpR(TransUnitElement rpr)
		{
			// Matches are collected first and removed afterwards, because removing while
			// enumerating Childs would change the collection mid-loop.
			List<TransUnitElement> childElementsForRemove = new List<TransUnitElement>();
			foreach (var c in rpr.Childs)
			{
				if (c is TransUnitElement)
				{
					TransUnitElement tue = c as TransUnitElement;
					if (wyswygFormattingFlagTags.Contains(tue.LocalName))
					{
						if (tue.LocalName == "u" && (tue.Attributes.FirstOrDefault(a => a.LocalName == "val")?.Value == "double"))
						{
							// NOP: continue.
						}
						else
						{
							childElementsForRemove.Add(tue);
						}
					}
				}
			}

			// Do the drop operation:
			foreach (var i in childElementsForRemove)
			{
				rpr.RemoveChildReference(i);
			}
		}

		private void addXmlSpacePreserveIfNeeded(XmlElement t)
		{
			string s = t.InnerText;
			// Text with leading or trailing whitespace, or with a CR, LF or tab, is marked
			// xml:space="preserve".
			if (s.Trim().Length != s.Length || s.Contains("\r") || s.Contains("\n") || s.Contains("\t"))
			{
				XmlAttribute attr = this.stringsDoc.CreateAttribute("xml:space");
				attr.Value = "preserve";
				t.Attributes.Append(attr);
			}
		}

		/// <summary>
		/// A flag element without val means the flag is on. With a val, "true" or "1" turns bold or
		/// italic on, and underline accepts "true" or "single". A vertAlign without val leaves the flags
		/// unchanged.
		/// </summary>
		private void setFormattingFlag(string localName, string value, FormattingFlags formattingFlags)
		{
			switch (localName)
			{
				case "b":
					if (value != null)
					{
						formattingFlags.Bold = value == "true" || value == "1";
					}
					else
					{
						formattingFlags.Bold = true;
					}
					break;
				case "i":
					if (value != null)
					{
						formattingFlags.Italic = value == "true" || value == "1";
					}
					else
					{
						formattingFlags.Italic = true;
					}
					break;
				case "u":
					if (value != null)
					{
						formattingFlags.Underlined = value == "true" || value == "single";
					}
					else
					{
						formattingFlags.Underlined = true;
					}
					break;
				case "vertAlign":
					if (value != null)
					{
						formattingFlags.VertAlign = FormattingFlags.StringToVertAlignType(value);
					}
					break;
				default:
					// NOP
					break;
			}
		}

		private void cleanupSharedStrings(XmlDocument sharedStrings)
		{
			List<XmlNode> nonSiElements = new List<XmlNode>();

			// Collect si and other elements in separate lists:
			this.siElements = new List<XmlElement>();
			foreach (XmlNode siC in sharedStrings.GetElementsByTagName("sst")[0].ChildNodes)
			{
				if (siC.LocalName == "si")
				{
					this.siElements.Add((XmlElement)siC);
				}
				else
				{
					nonSiElements.Add(siC);
				}
			}

			// Drop non-si children:
			foreach (XmlNode nonSi in nonSiElements)
			{
				sharedStrings.GetElementsByTagName("sst")[0].RemoveChild(nonSi);
			}

			// Do the clean up on si elements:
			foreach (XmlElement i in this.siElements)
			{
				cleanupSi(i);
			}
			// Check for empty 't' element:
			foreach (XmlElement i in this.siElements)
			{
				// An si that starts with an empty t followed by more children gets that t wrapped
				// in its own run. This way every child of the si is a run.
				if (i.ChildNodes.Count > 1 && i.FirstChild != null && i.FirstChild.Name.Equals("t") && i.FirstChild.InnerText.Equals(string.Empty))
				{
					XmlElement newR = stringsDoc.CreateElement("r", sharedStrings.GetElementsByTagName("sst")[0].NamespaceURI);
					XmlElement newT = stringsDoc.CreateElement("t", sharedStrings.GetElementsByTagName("sst")[0].NamespaceURI);

					newT.SetAttribute("xml:space", "preserve");
					newR.AppendChild(newT);

					i.ReplaceChild(newR, i.FirstChild);
				}
			}

			this.cellStyleInfos = new CellStyleInfos();
		}

		private static void cleanupSi(XmlElement si)
		{
			List<XmlNode> forRemove = new List<XmlNode>();
			foreach (XmlNode siChild in si.ChildNodes)
			{
				// Check if inner element is whitespace element: plan for remove.
				if (siChild.NodeType == XmlNodeType.Whitespace)
				{
					forRemove.Add(siChild);
				}
			}

			// Call remove:
			foreach (XmlNode removeChild in forRemove)
			{
				si.RemoveChild(removeChild);
			}
		}

		private static void uniteRuns(XmlDocument doc)
		{
			foreach (XmlNode currentSi in doc.GetElementsByTagName("sst")[0].ChildNodes)
			{
				if (currentSi.ChildNodes.Count > 1)
				{
					bool areRPrEqualsInType = true;

					// If there are more than one children of 'si' element:
					// Check if this elements are 'r' elements:
					XmlNodeList xnl = ((XmlElement)currentSi).GetElementsByTagName("rPr");
					// rPr is found at any depth, so this requires one rPr per child of si and at
					// least two runs. Otherwise the si is left as it is.
					if (xnl.Count != currentSi.ChildNodes.Count || xnl.Count < 2)
					{
						// Not all 'si' element child node is 'r', or only one 'r' is 
						// not suitable for unite.
						continue;
					}

					// Check if the 'rPr' Nodes are equals:
					if (xnl.Count >= 2)
					{
						for (int i = 1; i < xnl.Count; i++)
						{
							if (!compareXmlNodes(xnl[0], xnl[i]))
							{
								areRPrEqualsInType = false;
								break;
							}
						}
					}

					// If equals: unite all in the first 'r'. If not, continue:
					if (areRPrEqualsInType)
					{
						// So all 'rPr' style elements are equals:
						string allText = currentSi.InnerText;

						XmlNode rPrXml = xnl[0].CloneNode(true);

						// Remove all 'si' children.
						currentSi.RemoveAll();

						// Create 'r' element:
						var rEl = doc.CreateElement("r", doc.GetElementsByTagName("sst")[0].NamespaceURI);
						rEl.AppendChild(rPrXml);

						// Create 't' element with all content:
						var tEl = doc.CreateElement("t", doc.GetElementsByTagName("sst")[0].NamespaceURI);
						tEl.InnerText = allText;
						if (allText.Trim().Length != allText.Length || allText.Contains("\r") || allText.Contains("\n") || allText.Contains("\t"))
						{
							tEl.SetAttribute("xml:space", "preserve");
						}
						rEl.AppendChild(tEl);

						currentSi.AppendChild(rEl);
					}
				}
			}
		}

		/// <summary>
		/// Compares name, node type, attributes and children recursively. Attributes are compared
		/// by position, so the same attributes in a different order count as unequal.
		/// </summary>
		private static bool compareXmlNodes(XmlNode curr, XmlNode other)
		{
			if (curr.ChildNodes.Count != other.ChildNodes.Count)
			{
				return false;
			}
			if (curr.Name != other.Name)
			{
				return false;
			}
			if (curr.NodeType != other.NodeType)
			{
				return false;
			}
			if ((curr.Attributes?.Count ?? 0) != (other.Attributes?.Count ?? 0))
			{
				return false;
			}
			for (int i = 0; i < (curr.Attributes?.Count ?? 0); i++)
			{
				XmlAttribute attrCurr = curr.Attributes[i];
				XmlAttribute attrOther = other.Attributes[i];
				if (attrCurr.Name != attrOther.Name || attrCurr.Value != attrOther.Value)
				{
					return false;
				}
			}
			for (int i = 0; i < curr.ChildNodes.Count; i++)
			{
				XmlNode currChild = curr.ChildNodes[i];
				XmlNode otherChild = other.ChildNodes[i];
				if (!compareXmlNodes(currChild, otherChild))
				{
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
