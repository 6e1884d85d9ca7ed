using System;
using System.Collections.Generic;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.DOCX
{
	/// <summary>
	/// Converter plug-in to extract and margeback text from DOCX documents.
	/// </summary>
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary>
		/// This method changes the font names as needed resolving and propagating the themed font declarations too. Also adding missing data
		/// where possible.
		/// </summary>
		/// <param name="list"></param>
		private void NormalizeFontNames(List<ITransUnitObject> list)
		{
			// Each run first gets an rPr, so the font attributes added below have somewhere to go.
			AddEmptyRprWhereMissing(list);
			TransUnitElement tablePr = null;
			if (tableStyleManager.TablePrs.Count > 0)
			{
				tablePr = tableStyleManager.TablePrs[tableStyleManager.TablePrs.Count - 1];
			}
			string referencedTblStyleId = null;
			if (tablePr != null)
			{
				referencedTblStyleId = GetReferencedTblStyleID(tablePr);
			}
			ParagraphFontTypeContainer currentParentFonts = null;
			if (referencedTblStyleId != null)
			{
				// Extracting the default font settings from the table styles.
				Style tblStyle = styleCatalog.GetStyle(referencedTblStyleId, StyleType.Table);
				if (tblStyle != null)
				{
					currentParentFonts = new ParagraphFontTypeContainer();
					ParagraphFontTypeContainer.SetFontTypes(currentParentFonts, tblStyle.RPr.RFonts);
				}
			}

			TransUnitElement lastPProperty = null;
			if (paragraphPPrs.Count > 0)
			{ lastPProperty = paragraphPPrs[paragraphPPrs.Count - 1];}
			string referencedPStyleID = null;
			if (lastPProperty != null)
			{
				referencedPStyleID = GetReferencedPStyleID(lastPProperty);
			}

			ParagraphFontTypeContainer paragraphFontDefaults = null;
			if (styleCatalog != null)
			{
				paragraphFontDefaults = new ParagraphFontTypeContainer();
				ParagraphFontTypeContainer.SetFontTypes(paragraphFontDefaults, styleCatalog.DefaultRPr.RFonts);
			}

			ParagraphFontTypeContainer defaultParagraphFonts = null;
			if (referencedPStyleID != null)
			{
				Style parstyle = styleCatalog.GetStyle(referencedPStyleID, StyleType.Paragraph);
				if (parstyle != null)
				{
					defaultParagraphFonts = new ParagraphFontTypeContainer();
					List<ParagraphFontTypeContainer> pftc = new List<ParagraphFontTypeContainer>();
					pftc.Add(parstyle.RPr.RFonts);
					// The RFonts-s are propagated in the extreme case. The parstyle.BasedOn has no fontdef it's fontdef fallbacks
					// to it's BasedOn.
					while (parstyle != null && parstyle.BasedOn != string.Empty)
					{
						parstyle = styleCatalog.GetStyle(parstyle.BasedOn, StyleType.Paragraph);
						if (parstyle != null)
						{
							pftc.Add(parstyle.RPr.RFonts);
						}
					}
					ParagraphFontTypeContainer.SetFontTypes(defaultParagraphFonts, pftc);
				}
				// If the paragraph properties do not define the font specificaton we use the styles assignments.
			}
			else if (styleCatalog.DefaultParagraphStyle != null)
			{
				defaultParagraphFonts = new ParagraphFontTypeContainer();
				ParagraphFontTypeContainer.SetFontTypes(defaultParagraphFonts,
														styleCatalog.DefaultParagraphStyle.RPr.RFonts);
			}
			ParagraphFontTypeContainer bagOfCascadedFonts = new ParagraphFontTypeContainer();
			// The order of the list sets the priority of the cascade: paragraph style fonts, then
			// table style fonts, then document defaults. Any of them may be null.
			List<ParagraphFontTypeContainer> pftcBag = new List<ParagraphFontTypeContainer>{defaultParagraphFonts, currentParentFonts, paragraphFontDefaults};
			ParagraphFontTypeContainer.SetFontTypes(bagOfCascadedFonts, pftcBag);

			// Font slots that are still unset get the placeholder name. This lets
			// IntroduceMissingFonts fill every slot; the placeholders are removed again by
			// DeleteDummyFontNames at the end.
			AddDummyFontsNamesWhereMissing(bagOfCascadedFonts);
			ParagraphFontTypeContainer.IntroduceMissingFonts(list, bagOfCascadedFonts);
			
			// This snapshot is taken before unused fonts are dropped. It is later used to fill
			// font types that cannot be determined after the drop.
			ParagraphFontTypeContainer expectedFontTypes = ParagraphFontTypeContainer.GetFontTypes(list);

			// The following resolves the to be purged star- and subelements by marking them with the dummy value.
			DropUnusedFontDeclarations(list);

			ParagraphFontTypeContainer definetelyCaptainedFontTypes = ParagraphFontTypeContainer.GetFontTypes(list);

			// The ascii and hAnsi must match according the ECMA specification. Not guarantied but did not found docs what does
			// it will be in this case if they do not match.
			definetelyCaptainedFontTypes.MatchAsciiAndHAnsi();

			ParagraphFontTypeContainer.OverwriteNotDeterminedFontTypes(definetelyCaptainedFontTypes, expectedFontTypes);

			//repeat, because finally we need all that was missing
			ParagraphFontTypeContainer.IntroduceMissingFonts(list, definetelyCaptainedFontTypes);
			//after we have that todesire one, we can repeat the first step. this way all the constant fallback and the cascaded
			//desired will fall back and get the desired efffect
			ParagraphFontTypeContainer.IntroduceMissingFonts(list, bagOfCascadedFonts); //repeat

			if (styleCatalog.DefaultParagraphStyle != null)
			{
				// Attributes that only repeat the cascaded defaults are removed, so only fonts
				// that differ from what the text would inherit anyway are kept.
				DropDefaultFontsAndThemes(list, bagOfCascadedFonts);
			}
			// This has to run last, because the placeholder names act as fill values in every step
			// above.
			DeleteDummyFontNames(list);
		}

		/// <summary>
		/// Clears the default font names from the beginning of the documents.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="container"></param>
		private static void DropDefaultFontsAndThemes(List<ITransUnitObject> list, ParagraphFontTypeContainer container)
		{
			// If there is an rStyle here then the default font specification must be preserved.
			if (ContainsRStyle(list)) return;
			for (int i = 0; i < list.Count; i++)
			{
				ITransUnitObject tuo = list[i];
				TransUnitElement tue = tuo as TransUnitElement;
				if (tue != null)
				{
					// A run style found anywhere in the list stops the whole walk, not just the
					// current element. Fonts that come after it are kept.
					if (tue.HasChild("w:rStyle")) return;
					bool clearThisElement = (tue.LocalName == "rFonts");
					if (tue.LocalName == "rFonts")
					{
						if (tue.HasAttribute("ascii", true))
						{
							string val = tue.GetAttributeValue("ascii", true);
							if (val == container.Ascii.FontName)
								tue.RemoveAttribute("ascii", true);
						}
						if (tue.HasAttribute("hAnsi", true))
						{
							string val = tue.GetAttributeValue("hAnsi", true);
							if (val == container.HAnsi.FontName)
								tue.RemoveAttribute("hAnsi", true);
						}
						if (tue.HasAttribute("cs", true))
						{
							string val = tue.GetAttributeValue("cs", true);
							if (val == container.CS.FontName)
								tue.RemoveAttribute("cs", true);
						}
						if (tue.HasAttribute("eastAsia", true))
						{
							string val = tue.GetAttributeValue("eastAsia", true);
							if (val == container.EA.FontName)
								tue.RemoveAttribute("eastAsia", true);
						}
						if (tue.HasAttribute("asciiTheme", true))
						{
							string val = tue.GetAttributeValue("asciiTheme", true);
							if (val == container.AsciiTheme.FontName)
								tue.RemoveAttribute("asciiTheme", true);
						}
						if (tue.HasAttribute("hAnsiTheme", true))
						{
							string val = tue.GetAttributeValue("hAnsiTheme", true);
							if (val == container.HAnsiTheme.FontName)
								tue.RemoveAttribute("hAnsiTheme", true);
						}
						if (tue.HasAttribute("cstheme", true))
						{
							string val = tue.GetAttributeValue("cstheme", true);
							if (val == container.CSTheme.FontName)
								tue.RemoveAttribute("cstheme", true);
						}
						if (tue.HasAttribute("eastAsiaTheme", true))
						{
							string val = tue.GetAttributeValue("eastAsiaTheme", true);
							if (val == container.EATheme.FontName)
								tue.RemoveAttribute("eastAsiaTheme", true);
						}
						// An rFonts element is removed only once all its attributes match the
						// defaults. Other elements are walked recursively instead.
						if (tue.Attributes.Count > 0)
							clearThisElement = false;
					}
					if (clearThisElement)
					{
						list.Remove(tue);
						// i is decremented to make up for the removal, so the next element is not
						// skipped.
						i--;
					}
					else
					{
						DropDefaultFontsAndThemes(tue.Childs, container);
					}
				}
			}
		}

		/// <summary>
		/// Rsturns with the value of the presence of rStyle tags.
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		private static bool ContainsRStyle(List<ITransUnitObject> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				TransUnitElement tue = list[i] as TransUnitElement;
				if (tue != null && tue.LocalName == "rStyle")
					return true;
			}
			return false;
		}

		/// <summary>
		/// This function removes all the font declarations that is not being used.
		/// </summary>
		/// <param name="list"></param>
		private void DropUnusedFontDeclarations(List<ITransUnitObject> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				ITransUnitObject tuo = list[i];
				TransUnitElement tue = tuo as TransUnitElement;
				if (tue != null)
				{
					if (tue.LocalName == "r")
					{
						string body = tue.GetMergedSimpleText();
						bool HasASCII = CharacterClassifier.ContainsASCII(body);
						bool HasHighANSII = CharacterClassifier.ContainsHighANSII(body);
						bool HasComplexScript = CharacterClassifier.ContainsComplexScript(body);
						bool HasEastAsian = CharacterClassifier.ContainsEastAsian(body);
						// ascii and hAnsi are handled as a pair. Both are cleared only when the
						// run has neither kind of character.
						if (!HasASCII && !HasHighANSII) // We should handle them as a group.
						{
							ClearRFontsAttributes(tue.Childs, "ascii");
							ClearRFontsAttributes(tue.Childs, "asciiTheme");
							ClearRFontsAttributes(tue.Childs, "hAnsi");
							ClearRFontsAttributes(tue.Childs, "hAnsiTheme");
						}
						else
						{
							HashSet<string> asciiValues = GetRFontsAttributes(tue.Childs, "ascii");
							HashSet<string> hAnsiValues = GetRFontsAttributes(tue.Childs, "hAnsi");
							HashSet<string> asciiThemeValues = GetRFontsAttributes(tue.Childs, "asciiTheme");
							HashSet<string> hAnsiThemeValues = GetRFontsAttributes(tue.Childs, "hAnsiTheme");

							// If the ascii and hAnsi fonts are the same sets, both are kept, even
							// when one character class is absent.
							if (!CompareFontLists(asciiValues, hAnsiValues, asciiThemeValues, hAnsiThemeValues))
							{
								if (!HasASCII)
								{
									ClearRFontsAttributes(tue.Childs, "ascii");
									ClearRFontsAttributes(tue.Childs, "asciiTheme");
								}
								if (!HasHighANSII)
								{
									ClearRFontsAttributes(tue.Childs, "hAnsi");
									ClearRFontsAttributes(tue.Childs, "hAnsiTheme");
								}
							}
						}
						if (!HasComplexScript)
						{
							ClearRFontsAttributes(tue.Childs, "cs");
							ClearRFontsAttributes(tue.Childs, "cstheme");
						}
						if (!HasEastAsian)
						{
							ClearRFontsAttributes(tue.Childs, "eastAsia");
							ClearRFontsAttributes(tue.Childs, "eastAsiaTheme");
						}
					}
					else
						DropUnusedFontDeclarations(tue.Childs);
				}
			}
		}

		/// <summary>
		/// Determines if a sets of strings are identical.
		/// </summary>
		/// <param name="asciiValues"></param>
		/// <param name="hAnsiValues"></param>
		/// <param name="asciiThemeValues"></param>
		/// <param name="hAnsiThemeValues"></param>
		/// <returns></returns>
		private bool CompareFontLists(HashSet<string> asciiValues, HashSet<string> hAnsiValues,
								HashSet<string> asciiThemeValues, HashSet<string> hAnsiThemeValues)
		{
			return CompareStringLists(asciiValues, hAnsiValues) && CompareStringLists(asciiThemeValues, hAnsiThemeValues);
		}

		/// <summary>
		/// Determines if two list of strings are identical.
		/// </summary>
		/// <param name="l1"></param>
		/// <param name="l2"></param>
		/// <returns></returns>
		private bool CompareStringLists(HashSet<string> l1, HashSet<string> l2)
		{
			// This compares the two lists as sets. Duplicates have already been merged by HashSet,
			// so equal counts plus containment means the sets are equal.
			if (l1.Count != l2.Count)
				return false;
			foreach (string l1value in l1)
			{
				if (!l2.Contains(l1value))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns with the complete list of the rFonts names.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="rfontattname"></param>
		/// <returns></returns>
		private HashSet<string> GetRFontsAttributes(List<ITransUnitObject> list, string rfontattname)
		{
			HashSet<string> retlist = new HashSet<string>();
			for (int i = 0; i < list.Count; i++)
			{
				ITransUnitObject tuo = list[i];
				TransUnitElement tue = tuo as TransUnitElement;
				if (tue != null)
				{
					if (tue.LocalName == "rFonts")
					{
						if (tue.HasAttribute(rfontattname, true))
						{
							retlist.Add(tue.GetAttributeValue(rfontattname, true));
							// Only the first rFonts at this level that has the attribute is
							// counted. The rest of this list is skipped.
							return retlist;
						}
					}
					else
					{
						retlist.UnionWith(GetRFontsAttributes(tue.Childs, rfontattname));
					}
				}
			}
			return retlist;
		}

		/// <summary>
		/// Filling the empty elements of the ParagraphFontTypeContainer instance.
		/// </summary>
		/// <param name="fonts"></param>
		private void AddDummyFontsNamesWhereMissing(ParagraphFontTypeContainer fonts)
		{
			if (fonts.Ascii.FontName == null)
				fonts.Ascii.FontName = dummyFontName;
			if (fonts.CS.FontName == null)
				fonts.CS.FontName = dummyFontName;
			if (fonts.EA.FontName == null)
				fonts.EA.FontName = dummyFontName;
			if (fonts.HAnsi.FontName == null)
				fonts.HAnsi.FontName = dummyFontName;
			if (fonts.AsciiTheme.FontName == null)
				fonts.AsciiTheme.FontName = dummyFontName;
			if (fonts.CSTheme.FontName == null)
				fonts.CSTheme.FontName = dummyFontName;
			if (fonts.EATheme.FontName == null)
				fonts.EATheme.FontName = dummyFontName;
			if (fonts.HAnsiTheme.FontName == null)
				fonts.HAnsiTheme.FontName = dummyFontName;
		}

		/// <summary>
		/// Deletes the dummy font names (There is a very low chance font has these names).
		/// </summary>
		/// <param name="list"></param>
		private void DeleteDummyFontNames(List<ITransUnitObject> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				ITransUnitObject tuo = list[i];

				TransUnitElement tue = tuo as TransUnitElement;
				if (tue != null)
				{
					if (tue.LocalName == "rFonts")
					{
						string ascii = "ascii";
						if (tue.HasAttribute(ascii, true) && tue.GetAttributeValue(ascii, true) == dummyFontName)
							tue.RemoveAttribute(ascii, true);

						string hAnsi = "hAnsi";
						if (tue.HasAttribute(hAnsi, true) && tue.GetAttributeValue(hAnsi, true) == dummyFontName)
							tue.RemoveAttribute(hAnsi, true);

						string eastAsia = "eastAsia";
						if (tue.HasAttribute(eastAsia, true) && tue.GetAttributeValue(eastAsia, true) == dummyFontName)
							tue.RemoveAttribute(eastAsia, true);

						string cs = "cs";
						if (tue.HasAttribute(cs, true) && tue.GetAttributeValue(cs, true) == dummyFontName)
							tue.RemoveAttribute(cs, true);

						string asciiTheme = "asciiTheme";
						if (tue.HasAttribute(asciiTheme, true) && tue.GetAttributeValue(asciiTheme, true) == dummyFontName)
							tue.RemoveAttribute(asciiTheme, true);

						string hAnsiTheme = "hAnsiTheme";
						if (tue.HasAttribute(hAnsiTheme, true) && tue.GetAttributeValue(hAnsiTheme, true) == dummyFontName)
							tue.RemoveAttribute(hAnsiTheme, true);

						string eastAsiaTheme = "eastAsiaTheme";
						if (tue.HasAttribute(eastAsiaTheme, true) && tue.GetAttributeValue(eastAsiaTheme, true) == dummyFontName)
							tue.RemoveAttribute(eastAsiaTheme, true);

						string csTheme = "cstheme";
						if (tue.HasAttribute(csTheme, true) && tue.GetAttributeValue(csTheme, true) == dummyFontName)
							tue.RemoveAttribute(csTheme, true);

						if (tue.Attributes.Count == 0)
						{
							list.RemoveAt(i);
							i--;
						}
						// Only the first rFonts in a list is cleaned. An rFonts element left with
						// no attributes is removed.
						return;
					}
					DeleteDummyFontNames(tue.Childs);
				}
			}
		}


		/// <summary>
		/// This function deletes the rFonts named attributes on the sublevels.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="rfontattname">Name of the rFont attribute</param>
		private void ClearRFontsAttributes(List<ITransUnitObject> list, string rfontattname)
		{
			// If there is an rStyle in this list then we have a problem here because this rFonts declaration is not ours to
			// remove.
			if (ContainsRStyle(list)) return;
			for (int i = 0; i < list.Count; i++)
			{
				ITransUnitObject tuo = list[i];
				TransUnitElement tue = tuo as TransUnitElement;
				if (tue != null)
				{
					if (tue.LocalName == "rFonts")
					{
						tue.RemoveAttribute(rfontattname, true);
						return;
					}
					ClearRFontsAttributes(tue.Childs, rfontattname);
				}
			}
		}

		/// <summary>
		/// Adding the helper attributes to the catalogized contents.
		/// </summary>
		/// <param name="list"></param>
		private void AddHelperAttributesToCatalogizedContent(List<ITransUnitObject> list)
		{
			foreach (ITransUnitObject itl in list)
			{
				if (itl is TransUnitElement)
				{
					TransUnitElement tue = itl as TransUnitElement;
					// Only "exl" and "hidden" placeholders get a "text" attribute, which holds the
					// merged plain text of the catalogued structure they refer to.
					if (tue.Name != "exl" && tue.Name != "hidden") continue;
					StructureCatalog scatalog = null;
					switch(tue.Name)
					{
						case "hidden":
							scatalog = scHiddenCatalog;
							break;
						case "exl":
							scatalog = scExcludedInternalCatalog;
							break;
						default:
							throw new Exception("Something is wrong, this branch should never run.");
					}
					string idref = tue.GetAttributeValue("id");
					ITransUnitObject iref = scatalog.GetStructure(idref);
					string svalue = iref.GetMergedSimpleText();
					tue.AddAttribute(new TransUnitAttribute("text", null, svalue));
				}
			}
		}

		/// <summary>
		/// This function reorders the comment, bookmark and other types of tags Word file tags for reasons..
		/// </summary>
		/// <param name="list"></param>
		private void ReorderTags(List<ITransUnitObject> list)
		{
			// Comments are ordered before bookmarks. Formatting ranges are then ordered against
			// the bookmark ranges.
			ReorderRenamedTags(list, "cmt");
			ReorderRenamedTags(list, "bmk");
			ChangeTagOrderInRanges(list, "bmk", "rpr");
		}

		/// <summary>
		/// We are not allowed to have internelized  tags in external ranges in RentaZo format.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="insideTagName"></param>
		/// <param name="outsideTagname"></param>
		private void ChangeTagOrderInRanges(List<ITransUnitObject> list, string insideTagName, string outsideTagname)
		{
			int rangestart = -1;
			int rangeend = -1;
			int rangeindicator = 0;
			for (int i = 0; i < list.Count; i++)
			{
				if (!(list[i] is TransUnitElement))
				{
					if (rangestart < 0)
					{
						continue;
					}

					// A non-element ends an open range. The code below still casts it to
					// TransUnitElement, so tue is null here.
					rangeend = i - 1; // The first non TransUnitElement ends the range.

				}

				TransUnitElement tue = list[i] as TransUnitElement;

				if (rangestart < 0)
				{
					if (tue.Name == insideTagName || tue.Name == outsideTagname)
					{
						if (rangeindicator == 0)
						{
							ExITagType tableRangeelementtype = GetReorderingTagtype(tue);
							if (tableRangeelementtype == ExITagType.Open)
							{
								rangeindicator = 1;
							}

							if (tableRangeelementtype == ExITagType.Close)
							{
								rangeindicator = -1;
							}

							rangestart = i;
							continue;
						}
						throw new Exception("The rangeindicator should be defined here.");
					}
				}
				else if (rangeend < 0)
				{
					List<string> insertableTagList = new List<string>(FormattingElements);

					// "rpr" is removed from the insertable list, so it counts as a range tag when
					// outsideTagname is "rpr" and not as a formatting tag in between.
					insertableTagList.Remove("rpr");
					insertableTagList.Remove("rPr");
					// Any tag other than the two range names and the formatting tags ends the
					// range. i is moved back so this tag is looked at again as a possible start of
					// a new range.
					if (tue.Name != insideTagName && tue.Name != outsideTagname && !insertableTagList.Contains(tue.Name))
					{
						rangeend = i - 1;
						i--;
					}
					else if (!insertableTagList.Contains(tue.Name))
					{
						ExITagType tableRangeelementtype = GetReorderingTagtype(tue);

						// The range ends where the tag direction changes. This keeps each range
						// all closing tags or all opening tags, which the range reorder requires.
						if (tableRangeelementtype == ExITagType.Close && rangeindicator == 1 ||
							tableRangeelementtype == ExITagType.Open && rangeindicator == -1)
						{
							rangeend = i - 1;
							i--;
						}
					}
				}

				if (rangeend >= 0)
				{
					ChangeTagOrderInRanges(list, insideTagName, outsideTagname, rangestart, rangeend);
					rangestart = -1;
					rangeend = -1;
					rangeindicator = 0;
				}
			}

			// A range still open at the end of the list is flushed.
			if (rangestart >= 0)
			{
				rangeend = list.Count - 1;
				ChangeTagOrderInRanges(list, insideTagName, outsideTagname, rangestart, rangeend);
			}
		}

		/// <summary>
		/// This function gets the reorderring of tags.
		/// </summary>
		/// <param name="tue"></param>
		/// <returns></returns>
		private ExITagType GetReorderingTagtype(TransUnitElement tue)
		{
			ExITagType retval;
			// Tags with no content take their open or close role from GetTransformType. Tags with
			// content use IsClose. Empty (self-closing) ranges are rejected in both cases.
			if (tue.IsEmpty)
			{
				try
				{
					retval = tue.GetTransformType();
				}
				catch (ApplicationException)
				{
					throw new Exception("Empty elements are not handled yet.");
				}
			}
			else
			{
				retval = tue.IsClose ? ExITagType.Close : ExITagType.Open;
			}

			if (retval == ExITagType.OpenClose)
			{
				throw new Exception("Empty elements are not handled yet.");
			}

			return retval;
		}

		/// <summary>
		/// Resolving ranges by exchanging the internal pair part easier than state machines. Even able to recursion on combined ranges.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="insideTagName"></param>
		/// <param name="outsideTagname"></param>
		/// <param name="rangestart"></param>
		/// <param name="rangeend"></param>
		private void ChangeTagOrderInRanges(List<ITransUnitObject> list, string insideTagName, string outsideTagname,
		int rangestart, int rangeend)
		{
			List<ITransUnitObject> outerdispersal = new List<ITransUnitObject>();
			List<ITransUnitObject> outerstack = new List<ITransUnitObject>();
			List<ITransUnitObject> innerdispersal = new List<ITransUnitObject>();
			List<ITransUnitObject> innerstack = new List<ITransUnitObject>();

			List<ITransUnitObject> inbetween = new List<ITransUnitObject>();
			List<string> insertableTagList = new List<string>(FormattingElements);

			insertableTagList.Remove("rpr");
			insertableTagList.Remove("rPr");

			for (int i = rangestart; i <= rangeend; i++)
			{
				TransUnitElement tue = list[i] as TransUnitElement;

				if (tue == null)
				{
					throw new Exception("Element expected");
				}

				if (insertableTagList.Contains(tue.Name))
				{
					inbetween.Add(tue);
					continue;
				}

				ExITagType tableRangeelementtype = GetReorderingTagtype(tue);

				if (tue.Name == insideTagName)
				{
					if (tableRangeelementtype == ExITagType.Close)
					{
						innerstack.Add(tue);
					}
					else if (tableRangeelementtype == ExITagType.Open)
					{
						innerdispersal.Add(tue);
					}
				}
				else if (tue.Name == outsideTagname)
				{
					if (tableRangeelementtype == ExITagType.Close)
					{
						outerstack.Add(tue);
					}
					else if (tableRangeelementtype == ExITagType.Open)
					{
						outerdispersal.Add(tue);
					}
				}
				else
				{
					throw new Exception("This tagname is no expected.");
				}
			}

			// A range may hold only closing tags or only opening tags. If both kinds are present
			// in one range, an exception is thrown instead of reordering.
			if (outerstack.Count + innerstack.Count > 0 && outerdispersal.Count + innerdispersal.Count > 0)
			{
				// This means the method will not resolve cross overlapping ranges.
				throw new Exception("Mixed ranges are not supposed to exist.");
			}

			// The range is cut out and rebuilt in place. The element count stays the same, so the
			// caller's later indices stay valid.
			list.RemoveRange(rangestart, rangeend - rangestart + 1);
			list.InsertRange(rangestart, innerdispersal);
			list.InsertRange(rangestart, outerdispersal);
			list.InsertRange(rangestart, inbetween);
			list.InsertRange(rangestart, outerstack);
			// Inserting each group at rangestart pushes the earlier groups right, so the final
			// order is inner closes, outer closes, in-between formatting tags, outer opens, inner
			// opens. With closes before opens, a range that closes here ends before one that opens
			// here begins.
			list.InsertRange(rangestart, innerstack);
		}

		/// <summary>
		/// With this function we fix the order of comments and bookmarks.
		/// </summary>
		/// <param name="list">The list of the transunit elements.</param>
		/// <param name="tagname">The name of the tag to reorder.</param>
		/// <remarks>Tha basic theory of this semantic is that open a tag range and close in the next tags order, if there
		/// is also another tag range nedded to close first and we do not allow that tags will be overlap each
		/// other.
		/// </remarks>
		private void ReorderRenamedTags(List<ITransUnitObject> list, string tagname)
		{
			List<string> closeidstack = new List<string>();
			int closeStart = -1;
			int closeEnd = -1;
			for (int i = 0; i < list.Count; i++)
			{
				bool isvalidTue = false;
				if (list[i] is TransUnitElement)
				{
					TransUnitElement tue = list[i] as TransUnitElement;
					if (tue.LocalName == tagname)
					{
						ExITagType tagtype = tue.GetTransformType();

						if (tagtype == ExITagType.OpenClose) continue;

						if (tagtype == ExITagType.Open)
						{
							// Every open id is collected for the whole list before each run of
							// closes is ordered. The ids in the stack refer to ranges opened
							// earlier in the document.
							string idtoInsert = tue.GetAttributeValue("w:id");
							closeidstack.Add(idtoInsert);
						}
						else if (tagtype == ExITagType.Close)
						{
							if (closeStart < 0)
							{
								closeStart = i;
							}

							isvalidTue = true;
						}
					}
				}

				// The first element that is not a closing tag of this name ends the run of closing
				// tags. Empty tags do not end a run, because they skip this check through the
				// continue above.
				if (closeStart >= 0 && !isvalidTue)
				{
					closeEnd = i - 1;
				}
				if (closeEnd >= 0)
				{
					OrderCloseTagRange(list, closeStart, closeEnd, closeidstack);
					closeEnd = -1;
					closeStart = -1;
				}
			}

			// A run of closing tags that reaches the end of the list is still ordered, using the
			// last index as its end.
			if (closeStart >= 0)
			{
				closeEnd = list.Count - 1;
				OrderCloseTagRange(list, closeStart, closeEnd, closeidstack);
			}

			// Second pass, run backwards, for opening tags. Close ids are inserted at the front,
			// so closeidstack keeps document order for the closes that come after each run of
			// opening tags.
			closeidstack = new List<string>();
			int openStart = -1;
			int openEnd = -1;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				bool isvalidTue = false;
				if (list[i] is TransUnitElement)
				{
					TransUnitElement tue = list[i] as TransUnitElement;
					if (tue.LocalName == tagname)
					{
						ExITagType tagtype = tue.GetTransformType();

						if (tagtype == ExITagType.OpenClose) continue;

						if (tagtype == ExITagType.Close)
						{
							string idtoInsert = tue.GetAttributeValue("w:id");
							// Insert(0) keeps the ids in document order even though the walk goes
							// from the end of the list to the start.
							closeidstack.Insert(0, idtoInsert);
						}
						else if (tagtype == ExITagType.Open)
						{
							if (openStart < 0)
							{
								openStart = i;
							}
							isvalidTue = true;
						}
					}
				}

				if (openStart >= 0 && !isvalidTue)
				{
					// The run is left on the first non-matching element seen going backwards, so
					// the run starts one position later. openEnd is the lower index and openStart
					// the higher one, which is why the arguments look swapped in the call below.
					openEnd = i + 1;
				}

				// The check is > 0, not >= 0, because openEnd is i + 1 and so is at least 1
				// whenever it is set.
				if (openEnd > 0)
				{
					OrderOpenTagRange(list, openEnd, openStart, closeidstack);
					openStart = -1;
					openEnd = -1;
				}
			}

			if (openStart >= 0)
			{
				OrderOpenTagRange(list, 0, openStart, closeidstack);
			}
		}

		/// <summary>
		/// Orders the TransUnitObject instances in a range wich contains open tags only.
		/// </summary>
		/// <param name="list">The list containing all the TransUnitObject instances.</param>
		/// <param name="openRangeStart">Start position of the Range in the list.</param>
		/// <param name="openRangeEnd">End position of the Range in the list.</param>
		/// <param name="closeidstack">Contains the tag's id attribute that do not declared in the range. In other words those
		/// tags should be closed in the inner components of this range and not after. Also important that the closing tags 
		/// mirrors the order of the opening tags so they are supposed to be nested.</param>
		private void OrderOpenTagRange(List<ITransUnitObject> list, int openRangeStart, int openRangeEnd,
		List<string> closeidstack)
		{
			if (closeidstack.Count == 0)
			{
				return;
			}
			List<string> alist = new List<string>();
			for (int i = openRangeEnd; i >= openRangeStart; i--)
			{
				alist.Insert(0, (list[i] as TransUnitElement).GetAttributeValue("w:id"));
			}

			int j = 0;
			// The opening tags are walked from the end of the range backwards and matched against
			// the ids in closeidstack in order. The id that closes first should open last, which
			// keeps the ranges nested.
			for (int i = alist.Count - 1; i >= 0 && j < closeidstack.Count; i--)
			{
				if (alist[i] == closeidstack[j])
				{ 
					if (j < closeidstack.Count)
					{
						closeidstack.RemoveAt(j);
					}
					else
					{
						return;
					}
				}
				else
				{
					// If the wanted id is elsewhere in the range, its tag is swapped into position
					// i. Both the id list and the real list are swapped so they stay in step.
					int z = -1;
					for (int k = 0; k < alist.Count; k++)
					{
						if (alist[k] == closeidstack[j])
						{
							z = k;
							break;
						}
					}
					if (z != -1)
					{
						string temp = alist[i];
						alist[i] = alist[z];
						alist[z] = temp;
						ITransUnitObject tuo = list[openRangeStart + i];
						list[openRangeStart + i] = list[openRangeStart + z];
						list[openRangeStart + z] = tuo;
						if (j < closeidstack.Count)
						{
							closeidstack.RemoveAt(j);
						}
						else
						{
							return;
						}
					}
					else
					{
						// If the id is not opened in this range, j moves to the next id. i is also
						// incremented to cancel the loop's own decrement, so the same position is
						// tried again with the next id.
						if (j < closeidstack.Count)
						{
							j++;
							i++;
						}
						else
						{
							return;
						}
					}
				}
			}
		}
	}
}
