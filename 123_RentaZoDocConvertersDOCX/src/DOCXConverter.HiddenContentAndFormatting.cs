/*
 * Works on one paragraph's flat list of trans-unit objects. It resolves run formatting from table,
 * paragraph and character styles and from direct run properties, wraps runs in bold, italic,
 * underline, script and rtl tag pairs, brackets hidden and excluded text with hidden, excl-int and
 * excl-ext marker tokens, and swaps run property elements for catalog replacement tags.
 * UniteRanges merges neighbouring marker ranges of one kind, and
 * CatalogizeHiddenAndExcludedContent collapses each marker range into a single catalog tag.
 * Indices are shifted by hand after every insert or removal, which is why the insert helpers
 * return how many items they added. State shared across calls includes insideTOC,
 * fldCharDepthCounter, paragraphPPrs and the style, numbering and rPr catalogs.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.DOCX
{
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary>
		/// Replaces each range delimited by tagname simple tokens with one catalog replacement tag,
		/// or drops the range if it holds nothing beyond basic formatting. Example: [a,
		/// &lt;hidden&gt;, b, &lt;/hidden&gt;, c] gives startIdx 1, endIdx 3, a structure with
		/// child b, and the list [a, repl, c].
		/// </summary>
		private void CatalogizeHiddenAndExcludedContent(List<ITransUnitObject> list, string tagname, StructureCatalog catalog)
		{
			int startIdx = -1;
			int endIdx = -1;
			// Nesting is counted only for "hidden"; for the excl tags an inner opening token is
			// ignored and the first close ends the range.
			int nestedDepth = 0;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is TransUnitElement)
				{
					TransUnitElement element = list[i] as TransUnitElement;
					if (element.IsSimpleToken)
					{
						if (startIdx == -1)
						{
							if (element.LocalName == tagname && !element.IsClose)
							{
								startIdx = i;
							}
						}
						else if (element.LocalName == tagname && !element.IsClose && tagname == "hidden")
						{
							nestedDepth++;
						}
						else if (endIdx == -1 && element.LocalName == tagname && element.IsClose)
						{
							if (nestedDepth == 0)
							{
								endIdx = i;
							}
							else
							{
								nestedDepth--;
							}
						}
						// The range is complete: a detached element is built with the opening
						// token's attributes and with the tokens strictly between the markers as
						// its children.
						if (endIdx >= 0)
						{
							TransUnitElement structure = new TransUnitElement(tagname, null, false, null);
							TransUnitElement startElement = list[startIdx] as TransUnitElement;
							foreach (TransUnitAttribute attribute in startElement.Attributes)
							{
								structure.AddAttribute(attribute);
							}
							for (int j = startIdx + 1; j < endIdx; j++)
							{
								structure.Childs.Add(list[j]);
							}
							// The emptiness test runs on a clone with basic formatting stripped,
							// so a range holding only b, i, underline and similar tokens counts as
							// empty, while the catalogued structure keeps them.
							TransUnitElement clearedStructure = structure.Clone() as TransUnitElement;
							ClearBasicFormatings(clearedStructure);
							if (clearedStructure.Childs.Count == 0)
							{
								list.RemoveRange(startIdx, endIdx - startIdx + 1);
								// Backs i up to startIdx - 1, so the loop's increment lands on the
								// first item after the removed range.
								i -= endIdx - startIdx + 1;
								startIdx = -1;
								endIdx = -1;
							}
							else
							{
								// A structure is catalogued only once, so repeated identical
								// ranges share one replacement.
								if (!catalog.ContainsStructure(structure))
								{
									catalog.CatalogizeStructure(structure);
								}
								list.RemoveRange(startIdx, endIdx - startIdx + 1);
								// Here one item takes the range's place, so i is backed up to
								// startIdx and the increment moves past the inserted replacement
								// tag.
								i -= endIdx - startIdx;
								list.Insert(startIdx, catalog.GetReplacementTagForStructure(structure, true));
								startIdx = -1;
								endIdx = -1;
							}
						}
					}
				}
			}
			// An opening token still unmatched after the whole scan raises a generic exception.
			if (startIdx >= 0 || endIdx >= 0)
			{
				throw new Exception("Something is wrong.");
			}
		}

		/// <summary>
		/// Runs the merge once per marker kind, in this fixed order.
		/// </summary>
		private void UniteRanges(List<ITransUnitObject> list)
		{
			UniteRanges(list, "excl-ext");
			UniteRanges(list, "excl-int");
			UniteRanges(list, "hidden");
			UniteRanges(list, "rpr");
		}

		/// <summary>
		/// Walks backwards, holding the last range (lastOpen..lastClose) and the range before it
		/// (prevOpen..prevClose). When the earlier range is complete, nothing interesting lies
		/// between prevClose and lastOpen, and both opening tokens compare equal, the inner close
		/// and open are removed so the two ranges become one. Example: [open, x, close, open, y,
		/// close] gives lastClose 5, lastOpen 3, prevClose 2, prevOpen 0 and ends as [open, x, y,
		/// close].
		/// </summary>
		private void UniteRanges(List<ITransUnitObject> list, string indicatorName)
		{
			int lastClose = -1;
			int lastOpen = -1;
			int prevClose = -1;
			int prevOpen = -1;
			// The else-if chain advances only one search state per token; removals happen only at
			// indices above i, so the backward walk stays valid.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (!(list[i] is TransUnitElement))
				{
					continue;
				}
				TransUnitElement element = list[i] as TransUnitElement;
				if (!element.IsSimpleToken)
				{
					continue;
				}
				if (lastClose == -1)
				{
					if (element.LocalName == indicatorName && element.IsClose)
					{
						lastClose = i;
					}
				}
				else if (lastOpen == -1)
				{
					if (element.LocalName == indicatorName && !element.IsClose)
					{
						lastOpen = i;
					}
				}
				else if (prevClose == -1)
				{
					if (element.LocalName == indicatorName && element.IsClose)
					{
						prevClose = i;
					}
				}
				else if (prevOpen == -1 && element.LocalName == indicatorName && !element.IsClose)
				{
					prevOpen = i;
				}
				if (prevOpen >= 0)
				{
					// Content between the two ranges blocks the merge; the earlier range becomes
					// the new last range and the search for a previous one starts over.
					if (IsThereInterestingContent(list, prevClose, lastOpen, formatingInvariantElementsAllowed: true))
					{
						lastClose = prevClose;
						lastOpen = prevOpen;
						prevClose = -1;
						prevOpen = -1;
					}
					else if (list[prevOpen].CompareTo(list[lastOpen]) == 0)
					{
						// lastOpen is removed before prevClose because it has the higher index, so
						// prevClose still points at the right item. lastClose is kept, so the
						// merged range can absorb further earlier ranges.
						list.RemoveAt(lastOpen);
						list.RemoveAt(prevClose);
						lastOpen = prevOpen;
						prevOpen = -1;
						prevClose = -1;
					}
					else
					{
						// Opening tokens that do not compare equal are not merged; the window
						// shifts as when content blocks the merge.
						lastClose = prevClose;
						lastOpen = prevOpen;
						prevClose = -1;
						prevOpen = -1;
					}
				}
			}
		}

		/// <summary>
		/// Returns true when any item strictly between startIdx and endIdx is a non-element such as
		/// text, a non-simple element, or a simple element whose local name is not in
		/// uninterestingTagnames. With formatingInvariantElementsAllowed, elements whose Name is in
		/// formatingInvariantTagnames pass both element tests. An empty range (endIdx &lt;=
		/// startIdx + 1) returns false.
		/// </summary>
		private bool IsThereInterestingContent(List<ITransUnitObject> list, int startIdx, int endIdx, bool formatingInvariantElementsAllowed)
		{
			for (int i = startIdx + 1; i < endIdx; i++)
			{
				if (!(list[i] is TransUnitElement))
				{
					return true;
				}
				TransUnitElement element = list[i] as TransUnitElement;
				List<string> invariantNames = new List<string>(formatingInvariantTagnames);
				if ((!formatingInvariantElementsAllowed || !invariantNames.Contains(element.Name)) && !element.IsSimpleToken)
				{
					return true;
				}
				List<string> uninterestingNames = new List<string>(uninterestingTagnames);
				if ((!formatingInvariantElementsAllowed || !invariantNames.Contains(element.Name)) && !uninterestingNames.Contains(element.LocalName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Main pass for one paragraph's list: paragraph-level state is built first, then every rPr
		/// range is rewritten in turn.
		/// </summary>
		private void InsertFormatingInformation(List<ITransUnitObject> list)
		{
			if (list.Count <= 0)
			{
				return;
			}
			FormatingInformationHandler formatingInformationHandler = new FormatingInformationHandler();
			bool bold = false;
			bool italic = false;
			bool underline = false;
			bool subscript = false;
			bool superscript = false;
			bool rtl = false;
			bool hidden = false;
			bool excludedInternal = false;
			bool excludedExternal = false;
			NumberingLevel numberingLevel = null;
			ToggleValueWrapper boldWrapper = new ToggleValueWrapper(bold);
			ToggleValueWrapper italicWrapper = new ToggleValueWrapper(italic);
			// Table style formatting is applied first, so the paragraph style values below are
			// layered on top of what it set.
			tableStyleManager.UpdateFormattings(boldWrapper, italicWrapper, ref rtl, ref underline, ref subscript, ref superscript, ref hidden, styleCatalog, this, configuration, ref excludedExternal, ref excludedInternal, list);
			TransUnitElement paragraphPPr = null;
			// The last entry of paragraphPPrs is the pPr whose style reference decides the
			// paragraph style.
			if (paragraphPPrs.Count > 0)
			{
				paragraphPPr = paragraphPPrs[paragraphPPrs.Count - 1];
			}
			string parStyleid = null;
			if (paragraphPPr != null)
			{
				parStyleid = GetReferencedPStyleID(paragraphPPr);
			}
			// Each style layer gets a next-level wrapper instance before it adds its values.
			boldWrapper = boldWrapper.CreateInstanceForNextLevel();
			italicWrapper = italicWrapper.CreateInstanceForNextLevel();
			if (parStyleid != null)
			{
				Style style = styleCatalog.GetStyle(parStyleid, StyleType.Paragraph);
				if (style != null)
				{
					style.PPr.GetSimpleFormatings(boldWrapper, italicWrapper, ref rtl, ref underline, ref subscript, ref superscript, ref hidden);
					numberingLevel = numberingCatalog.GetNumberingLevel(null, style.PPr.NumId, style.PPr.Ilvl);
					style.RPr.GetSimpleFormatings(boldWrapper, italicWrapper, ref rtl, ref underline, ref subscript, ref superscript, ref hidden);
				}
				else
				{
					LogUnidentifiedStyleReference(parStyleid, list, 0, list.Count - 1, StyleType.Paragraph);
				}
				// Consulted even when the style id is missing from the catalog, with the id itself
				// as the fallback for the linked-style lookup; a match marks the whole paragraph
				// as excluded, externally or internally.
				ExcludedStyle correspondingExcludedStyle = configuration.GetCorrespondingExcludedStyle(style, parStyleid, styleCatalog.GetLinkedStyle(style?.StyleID ?? parStyleid));
				if (correspondingExcludedStyle != null)
				{
					if (correspondingExcludedStyle.External)
					{
						excludedExternal = true;
					}
					else
					{
						excludedInternal = true;
					}
				}
			}
			else
			{
				// Without a pStyle reference, the catalog's default paragraph style, if any,
				// supplies the base values.
				Style defaultParagraphStyle = styleCatalog.DefaultParagraphStyle;
				if (defaultParagraphStyle != null)
				{
					defaultParagraphStyle.PPr.GetSimpleFormatings(boldWrapper, italicWrapper, ref rtl, ref underline, ref subscript, ref superscript, ref hidden);
					numberingLevel = numberingCatalog.GetNumberingLevel(null, defaultParagraphStyle.PPr.NumId, defaultParagraphStyle.PPr.Ilvl);
					defaultParagraphStyle.RPr.GetSimpleFormatings(boldWrapper, italicWrapper, ref rtl, ref underline, ref subscript, ref superscript, ref hidden);
				}
			}
			bold = boldWrapper.Value;
			italic = italicWrapper.Value;
			int tocStartIdx = 0;
			// insideTOC and fldCharDepthCounter are fields, so a TOC field opened in an earlier
			// paragraph stays active here. A new TOC is recognised by an instrText element whose
			// only child is text containing " TOC ".
			if (!insideTOC)
			{
				for (int i = 0; i < list.Count; i++)
				{
					ITransUnitObject item = list[i];
					if (item is TransUnitElement && (item as TransUnitElement).LocalName == "instrText" && (item as TransUnitElement).Childs.Count == 1 && (item as TransUnitElement).Childs[0] is TransUnitText && ((item as TransUnitElement).Childs[0] as TransUnitText).Value.Contains(" TOC "))
					{
						fldCharDepthCounter = 1;
						insideTOC = true;
						tocStartIdx = i;
						break;
					}
				}
			}
			// The depth counter is summed from the TOC start, or from index 0 when already inside;
			// reaching 0 marks the field as closed. Underline tags are suppressed while insideTOC
			// is true.
			if (insideTOC)
			{
				for (int j = tocStartIdx; j < list.Count; j++)
				{
					fldCharDepthCounter += FieldCharIncrement(list[j]);
					if (fldCharDepthCounter == 0)
					{
						insideTOC = false;
					}
				}
			}
			// Paragraph values are snapshotted; every run starts from them, and they are reopened
			// after each run range.
			bool paraBold = bold;
			bool paraItalic = italic;
			bool paraUnderline = underline;
			bool paraSubscript = subscript;
			bool paraSuperscript = superscript;
			bool paraRtl = rtl;
			NumberingLevel paraNumberingLevel = numberingLevel;
			// Paragraph formatting and hidden/excluded markup open at index 0. The "before" states
			// are all false, so only states the paragraph actually has produce markers.
			formatingInformationHandler.InsertStartFormatingTags(list, paraBold, paraItalic, paraRtl, paraUnderline && !insideTOC, paraSubscript, paraSuperscript, 0);
			InsertHiddenStartMarkup(activeHiddenStateBeforeMarkup: false, hidden, activeExcludedExternalBeforeMarkup: false, excludedExternal, activeExcludedInternalBeforeMarkup: false, excludedInternal, list, 0);
			int rPrIdx = -1;
			rPrIdx = FindNextRPr(list, rPrIdx + 1);
			// With no rPr, or no range-end indicator after it, the loop never runs.
			int rangeEndIdx = (rPrIdx == -1) ? (-1) : FindNextRPrRangeEnd(list, rPrIdx + 1);
			while (rangeEndIdx >= 0)
			{
				// Paragraph formatting is closed just before the rPr; both indices are then moved
				// by the inserted count and re-found from the shifted positions.
				int inserted = formatingInformationHandler.InsertCloseFormatingTags(list, rPrIdx);
				rPrIdx += inserted;
				rangeEndIdx += inserted;
				rPrIdx = FindNextRPr(list, rPrIdx);
				rangeEndIdx = FindNextRPrRangeEnd(list, rangeEndIdx);
				// The range-end indicator is replaced by the run catalog's closure token.
				list.RemoveAt(rangeEndIdx);
				list.Insert(rangeEndIdx, scRPrCatalog.GetReplacementClosure());
				bool runBold = bold;
				bool runItalic = italic;
				bool runRtl = rtl;
				bool runUnderline = underline;
				bool runSubscript = subscript;
				bool runSuperscript = superscript;
				bool runHidden = hidden;
				NumberingLevel runNumberingLevel = paraNumberingLevel;
				bool runExcludedInternal = excludedInternal;
				bool runExcludedExternal = excludedExternal;
				TransUnitElement rPr = (TransUnitElement)list[rPrIdx];
				ToggleValueWrapper runBoldWrapper = boldWrapper.CreateInstanceForNextLevel();
				ToggleValueWrapper runItalicWrapper = italicWrapper.CreateInstanceForNextLevel();
				// The run's rStyle id is resolved as a character style; its pPr layer, its rPr
				// layer and then its excluded-style setting apply to the run's values.
				parStyleid = GetReferencedRStyleID(rPr);
				if (parStyleid != null)
				{
					Style characterStyle = styleCatalog.GetStyle(parStyleid, StyleType.Character);
					if (characterStyle != null)
					{
						characterStyle.PPr.GetSimpleFormatings(runBoldWrapper, runItalicWrapper, ref runRtl, ref runUnderline, ref runSubscript, ref runSuperscript, ref runHidden);
						runNumberingLevel = (numberingCatalog.GetNumberingLevel(null, characterStyle.PPr.NumId, characterStyle.PPr.Ilvl) ?? paraNumberingLevel);
						characterStyle.RPr.GetSimpleFormatings(runBoldWrapper, runItalicWrapper, ref runRtl, ref runUnderline, ref runSubscript, ref runSuperscript, ref runHidden);
					}
					else
					{
						LogUnidentifiedStyleReference(parStyleid, list, rPrIdx, rangeEndIdx, StyleType.Character);
					}
					ExcludedStyle characterExcludedStyle = configuration.GetCorrespondingExcludedStyle(characterStyle, parStyleid, styleCatalog.GetLinkedStyle(characterStyle?.StyleID ?? parStyleid));
					if (characterExcludedStyle != null)
					{
						if (characterExcludedStyle.External)
						{
							runExcludedExternal = true;
						}
						else
						{
							runExcludedInternal = true;
						}
					}
				}
				runBold = runBoldWrapper.Value;
				runItalic = runItalicWrapper.Value;
				// runNumberingLevel is taken from the paragraph's own numPr, falling back to the
				// paragraph style's level, and that level is flagged as used.
				runNumberingLevel = (GetParagraphNumberingLevel(paragraphPPr) ?? paraNumberingLevel);
				if (runNumberingLevel != null)
				{
					runNumberingLevel.IsUsed = true;
				}
				// Direct formatting in the rPr is applied last, over the style values.
				GetSimpleFormatings(rPr, ref runBold, ref runItalic, ref runRtl, ref runUnderline, ref runSubscript, ref runSuperscript, ref runHidden);
				// States the paragraph has but this run turns off are closed before the rPr.
				int closeInserted = InsertHiddenCloseMarkup(hidden, runHidden, excludedExternal, runExcludedExternal, excludedInternal, runExcludedInternal, list, rPrIdx);
				rPrIdx += closeInserted;
				rangeEndIdx += closeInserted;
				// Basic formatting is stripped from the rPr because the inserted formatting tags
				// now carry it.
				ClearBasicFormatings(rPr);
				int hyperlinkStartIdx = -1;
				int hyperlinkEndIdx = -1;
				// When a run becomes hidden inside a visible paragraph, the hidden start goes to
				// the hyperlink start index found before the rPr instead of to the rPr. Nothing is
				// inserted there if the token before that index is an opening hidden marker.
				if (!hidden && runHidden)
				{
					hyperlinkStartIdx = GetStartingHyperlinkElementIndexBeforeRpr(list, rPrIdx);
				}
				int startInserted = 0;
				if (hyperlinkStartIdx == -1)
				{
					startInserted = InsertHiddenStartMarkup(hidden, runHidden, excludedExternal, runExcludedExternal, excludedInternal, runExcludedInternal, list, rPrIdx);
				}
				else if (hyperlinkStartIdx > 0)
				{
					if (list[hyperlinkStartIdx - 1] is TransUnitElement)
					{
						TransUnitElement previous = list[hyperlinkStartIdx - 1] as TransUnitElement;
						if (previous.LocalName != "hidden" || (previous.LocalName == "hidden" && previous.IsClose))
						{
							startInserted = InsertHiddenStartMarkup(hidden, runHidden, excludedExternal, runExcludedExternal, excludedInternal, runExcludedInternal, list, hyperlinkStartIdx);
						}
					}
					else
					{
						startInserted = InsertHiddenStartMarkup(hidden, runHidden, excludedExternal, runExcludedExternal, excludedInternal, runExcludedInternal, list, hyperlinkStartIdx);
					}
				}
				else if (hyperlinkStartIdx == 0)
				{
					startInserted = InsertHiddenStartMarkup(hidden, runHidden, excludedExternal, runExcludedExternal, excludedInternal, runExcludedInternal, list, hyperlinkStartIdx);
				}
				rPrIdx += startInserted;
				rangeEndIdx += startInserted;
				// An rPr left empty is removed. Otherwise it is replaced by a catalog tag, and its
				// id is copied onto the closure, with transform open and close marking the pair.
				if (rPr.Childs.Count == 0)
				{
					list.RemoveAt(rPrIdx);
					rPrIdx--;
					rangeEndIdx--;
				}
				else
				{
					// rFonts attributes are sorted before the catalog lookup, giving the structure
					// a fixed attribute order.
					ITransUnitObject rFonts = rPr.Childs.FirstOrDefault((ITransUnitObject c) => c is TransUnitElement && (c as TransUnitElement).LocalName == "rFonts");
					if (rFonts != null && rFonts is TransUnitElement)
					{
						(rFonts as TransUnitElement).SortAttributes();
					}
					if (!scRPrCatalog.ContainsStructure(rPr))
					{
						scRPrCatalog.CatalogizeStructure(rPr);
					}
					list.RemoveAt(rPrIdx);
					list.Insert(rPrIdx, scRPrCatalog.GetReplacementTagForStructure(rPr));
					string attributeValue = (list[rPrIdx] as TransUnitElement).GetAttributeValue("id");
					(list[rPrIdx] as TransUnitElement).AddAttribute(new TransUnitAttribute("transform", null, "open"));
					(list[rangeEndIdx] as TransUnitElement).AddAttribute(new TransUnitAttribute("id", null, attributeValue));
					(list[rangeEndIdx] as TransUnitElement).AddAttribute(new TransUnitAttribute("transform", null, "close"));
				}
				// Run formatting opens right after the rPr tag and closes before the closure, then
				// paragraph formatting reopens right after the closure; rangeEndIdx is moved by
				// the counts so it keeps pointing at the closure.
				rangeEndIdx += formatingInformationHandler.InsertStartFormatingTags(list, runBold, runItalic, runRtl, runUnderline && !insideTOC, runSubscript, runSuperscript, rPrIdx + 1);
				rangeEndIdx += formatingInformationHandler.InsertCloseFormatingTags(list, rangeEndIdx);
				formatingInformationHandler.InsertStartFormatingTags(list, paraBold, paraItalic, paraRtl, paraUnderline && !insideTOC, paraSubscript, paraSuperscript, rangeEndIdx + 1);
				// As at the run start, a run hidden in a visible paragraph restores the
				// paragraph's states after the matching hyperlink end, unless the next token is a
				// closing hidden marker.
				if (!hidden && runHidden && hyperlinkStartIdx < rPrIdx && hyperlinkStartIdx != -1)
				{
					hyperlinkEndIdx = GetEndingHyperlinkElementIndexAfterRpr(list, rangeEndIdx);
				}
				if (hyperlinkEndIdx == -1)
				{
					InsertHiddenMarkupOnRangeBoundary(list, hidden, excludedInternal, excludedExternal, runHidden, runExcludedInternal, runExcludedExternal, rangeEndIdx + 1);
				}
				else if (hyperlinkEndIdx < list.Count - 1)
				{
					if (list[hyperlinkEndIdx + 1] is TransUnitElement)
					{
						TransUnitElement next = list[hyperlinkEndIdx + 1] as TransUnitElement;
						if (next.LocalName != "hidden" || !next.IsClose)
						{
							InsertHiddenMarkupOnRangeBoundary(list, hidden, excludedInternal, excludedExternal, runHidden, runExcludedInternal, runExcludedExternal, hyperlinkEndIdx + 1);
						}
					}
					else
					{
						InsertHiddenMarkupOnRangeBoundary(list, hidden, excludedInternal, excludedExternal, runHidden, runExcludedInternal, runExcludedExternal, hyperlinkEndIdx + 1);
					}
				}
				else if (hyperlinkEndIdx == list.Count - 1)
				{
					InsertHiddenMarkupOnRangeBoundary(list, hidden, excludedInternal, excludedExternal, runHidden, runExcludedInternal, runExcludedExternal, hyperlinkEndIdx + 1);
				}
				runHidden = hidden;
				runExcludedInternal = excludedInternal;
				runExcludedExternal = excludedExternal;
				// For an empty rPr the closure token has no partner and is removed; rangeEndIdx
				// still points at it here.
				if (rPr.Childs.Count == 0)
				{
					list.RemoveAt(rangeEndIdx);
				}
				rPrIdx = FindNextRPr(list, rPrIdx + 1);
				rangeEndIdx = ((rPrIdx == -1) ? (-1) : FindNextRPrRangeEnd(list, rPrIdx + 1));
			}
			// Formatting closes before a trailing closure token when one ends the list, and hidden
			// or excluded states active at paragraph level close at the very end.
			int closeIdx = list.Count;
			if (list.Count > 0 && list[list.Count - 1] is TransUnitElement && (list[list.Count - 1] as TransUnitElement).Name == scRPrCatalog.GetReplacementClosure().Name)
			{
				closeIdx--;
			}
			formatingInformationHandler.InsertCloseFormatingTags(list, closeIdx);
			InsertHiddenCloseMarkup(hidden, activeHiddenStateAfterMarkup: false, excludedExternal, activeExcludedExternalAfterMarkup: false, excludedInternal, activeExcludedInternalAfterMarkup: false, list, list.Count);
		}

		/// <summary>
		/// Restores paragraph states at index: closes those active in the run but not in the
		/// paragraph, then opens those the paragraph has but the run lacks. Both insert at the same
		/// index, so the opening markers end up in front of the closing ones.
		/// </summary>
		private void InsertHiddenMarkupOnRangeBoundary(List<ITransUnitObject> list, bool paraHidden, bool paraExcludedInternal, bool paraExcludedExternal, bool actHidden, bool actExcludedInternal, bool actExcludedExternal, int index)
		{
			InsertHiddenCloseMarkup(actHidden, paraHidden, actExcludedExternal, paraExcludedExternal, actExcludedInternal, paraExcludedInternal, list, index);
			InsertHiddenStartMarkup(actHidden, paraHidden, actExcludedExternal, paraExcludedExternal, actExcludedInternal, paraExcludedInternal, list, index);
		}

		/// <summary>
		/// Reads the numId and ilvl vals from the first CT_NumPr numPr child that has children and
		/// looks them up in the numbering catalog; a missing numId or ilvl is passed as null. A
		/// null pPr or no such numPr gives null.
		/// </summary>
		private NumberingLevel GetParagraphNumberingLevel(TransUnitElement pPr)
		{
			if (pPr == null)
			{
				return null;
			}
			foreach (ITransUnitObject child in pPr.Childs)
			{
				if (child is TransUnitElement)
				{
					TransUnitElement numPr = child as TransUnitElement;
					if (numPr.LocalName == "numPr" && numPr.Type == "http://schemas.openxmlformats.org/wordprocessingml/2006/main:CT_NumPr" && numPr.Childs.Any())
					{
						string parNumID = null;
						string parILvl = null;
						foreach (ITransUnitObject numPrChild in numPr.Childs)
						{
							if (numPrChild is TransUnitElement)
							{
								TransUnitElement numPrElement = numPrChild as TransUnitElement;
								if (numPrElement.LocalName == "numId" && numPrElement.Type == "http://schemas.openxmlformats.org/wordprocessingml/2006/main:CT_DecimalNumber" && numPrElement.HasAttribute("val", true))
								{
									parNumID = numPrElement.GetAttributeValue("val", true);
								}
								else if (numPrElement.LocalName == "ilvl" && numPrElement.Type == "http://schemas.openxmlformats.org/wordprocessingml/2006/main:CT_DecimalNumber" && numPrElement.HasAttribute("val", true))
								{
									parILvl = numPrElement.GetAttributeValue("val", true);
								}
							}
						}
						return numberingCatalog.GetNumberingLevel(null, parNumID, parILvl);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a warning from the resource string for the style type, formatted with the style
		/// id and at most 32 characters of the text found between startidx and endidx (clamped to
		/// the list bounds), and sends it to the progress dialog.
		/// </summary>
		public void LogUnidentifiedStyleReference(string styleID, List<ITransUnitObject> list, int startidx, int endidx, StyleType styleType)
		{
			string message = null;
			if (styleType == StyleType.Paragraph)
			{
				message = RentaZoResourceManager.Instance.GetString("DocxConverter.NotExistingParagraphStyleReferenced");
			}
			else if (styleType == StyleType.Character)
			{
				message = RentaZoResourceManager.Instance.GetString("DocxConverter.NotExistingCharacterStyleReferenced");
			}
			else if (styleType == StyleType.Table)
			{
				message = RentaZoResourceManager.Instance.GetString("DocxConverter.NotExistingTableStyleReferenced");
			}
			string[] args = new string[2]
			{
				styleID,
				""
			};
			for (int i = Math.Max(startidx, 0); i <= Math.Min(endidx, list.Count - 1); i++)
			{
				if (list[i] is TransUnitText)
				{
					args[1] += (list[i] as TransUnitText).Value;
				}
			}
			if (args[1].Length > 32)
			{
				args[1] = args[1].Substring(0, 32);
			}
			message = string.Format(message, args);
			AddMessageToProgressDlg(message, true);
		}

		/// <summary>
		/// Returns the index of the first rPrRangeEndIndicator at or after rPrIdx, or -1 when there
		/// is none.
		/// </summary>
		private int FindNextRPrRangeEnd(List<ITransUnitObject> list, int rPrIdx)
		{
			for (int i = rPrIdx; i < list.Count; i++)
			{
				if (list[i] is TransUnitElement)
				{
					TransUnitElement element = list[i] as TransUnitElement;
					if (element.LocalName == "rPrRangeEndIndicator")
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Inserts a closing marker for each state that is on before and off after; hidden is
		/// closed only when ImportHiddenText is off. Every insert goes to the same index, so the
		/// final order is hidden, excl-int, excl-ext, mirroring the start order. Returns the number
		/// inserted (0 to 3) so callers can shift their indices.
		/// </summary>
		private int InsertHiddenCloseMarkup(bool activeHiddenStateBeforeMarkup, bool activeHiddenStateAfterMarkup, bool activeExcludedExternalBeforeMarkup, bool activeExcludedExternalAfterMarkup, bool activeExcludedInternalBeforeMarkup, bool activeExcludedInternalAfterMarkup, List<ITransUnitObject> list, int rPrIdx)
		{
			int inserted = 0;
			if (activeExcludedExternalBeforeMarkup && !activeExcludedExternalAfterMarkup)
			{
				list.Insert(rPrIdx, new TransUnitElement("excl-ext", null, false, true, true));
				inserted++;
			}
			if (activeExcludedInternalBeforeMarkup && !activeExcludedInternalAfterMarkup)
			{
				list.Insert(rPrIdx, new TransUnitElement("excl-int", null, false, true, true));
				inserted++;
			}
			if (activeHiddenStateBeforeMarkup && !activeHiddenStateAfterMarkup && !configuration.ImportHiddenText)
			{
				list.Insert(rPrIdx, new TransUnitElement("hidden", null, false, true, true));
				inserted++;
			}
			return inserted;
		}

		/// <summary>
		/// Opens a marker for each state that is off before and on after; inserting at one index
		/// leaves the order excl-ext, excl-int, hidden, so hidden is innermost. Hidden markers are
		/// skipped when ImportHiddenText is set. Returns the number inserted.
		/// </summary>
		private int InsertHiddenStartMarkup(bool activeHiddenStateBeforeMarkup, bool activeHiddenStateAfterMarkup, bool activeExcludedExternalBeforeMarkup, bool activeExcludedExternalAfterMarkup, bool activeExcludedInternalBeforeMarkup, bool activeExcludedInternalAfterMarkup, List<ITransUnitObject> list, int startidx)
		{
			int inserted = 0;
			if (!activeHiddenStateBeforeMarkup && activeHiddenStateAfterMarkup && !configuration.ImportHiddenText)
			{
				list.Insert(startidx, new TransUnitElement("hidden", null, false, false, true));
				inserted++;
			}
			if (!activeExcludedInternalBeforeMarkup && activeExcludedInternalAfterMarkup)
			{
				list.Insert(startidx, new TransUnitElement("excl-int", null, false, false, true));
				inserted++;
			}
			if (!activeExcludedExternalBeforeMarkup && activeExcludedExternalAfterMarkup)
			{
				list.Insert(startidx, new TransUnitElement("excl-ext", null, false, false, true));
				inserted++;
			}
			return inserted;
		}

		/// <summary>
		/// Removes the listed basic-formatting elements recursively, walking backwards so a removal
		/// does not skip siblings. u is removed only for single or double underline, so other
		/// underline types stay. Any other element is searched for nested matches.
		/// </summary>
		private void ClearBasicFormatings(TransUnitElement rPr)
		{
			for (int i = rPr.Childs.Count - 1; i >= 0; i--)
			{
				if (!(rPr.Childs[i] is TransUnitElement))
				{
					continue;
				}
				TransUnitElement element = rPr.Childs[i] as TransUnitElement;
				switch (element.LocalName)
				{
				case "underline-sng":
				case "vertAlign-sub":
				case "vertAlign":
				case "vertAlign-super":
				case "bCs":
				case "iCs":
				case "rtl":
				case "rtl-on":
				case "rtl-off":
				case "b":
				case "i":
					rPr.Childs.RemoveAt(i);
					break;
				case "u":
				{
					UnderlineType underlineType = GetCT_UnderlineValue(element);
					if (underlineType == UnderlineType.Double || underlineType == UnderlineType.Single)
					{
						rPr.Childs.RemoveAt(i);
					}
					break;
				}
				default:
					ClearBasicFormatings(element);
					break;
				}
			}
		}

		/// <summary>
		/// Inserts six closing formatting tokens at startindex; each goes in front of the previous
		/// one, so they end in the order b, i, rtl-off, underline-sng, vertAlign-sub,
		/// vertAlign-super. One attribute instance is added to all six. Returns the count inserted,
		/// which is 6.
		/// </summary>
		private int InsertCloseFormatingTags(List<ITransUnitObject> list, int startindex)
		{
			int originalCount = list.Count;
			TransUnitAttribute closeTransform = new TransUnitAttribute("transform", null, "close");
			TransUnitElement tag = new TransUnitElement("vertAlign-super", null, true, false, true);
			tag.AddAttribute(closeTransform);
			list.Insert(startindex, tag);
			tag = new TransUnitElement("vertAlign-sub", null, true, false, true);
			tag.AddAttribute(closeTransform);
			list.Insert(startindex, tag);
			tag = new TransUnitElement("underline-sng", null, true, false, true);
			tag.AddAttribute(closeTransform);
			list.Insert(startindex, tag);
			tag = new TransUnitElement("rtl-off", null, true, false, true);
			tag.AddAttribute(closeTransform);
			list.Insert(startindex, tag);
			tag = new TransUnitElement("i", null, true, false, true);
			tag.AddAttribute(closeTransform);
			list.Insert(startindex, tag);
			tag = new TransUnitElement("b", null, true, false, true);
			tag.AddAttribute(closeTransform);
			list.Insert(startindex, tag);
			return list.Count - originalCount;
		}
	}
}
