/*
 * Turns a translated trans-unit read from XML back into an object list for export.
 * LoadConvertedForm finds the trans-unit with the expected id and reads its text and inline tags
 * into a flat list of TransUnitText and TransUnitElement objects. That list goes either to the
 * DrawingML helper or to ProcessObjectList. ProcessObjectList either collapses numbering units
 * into one level text or runs an ordered pipeline: move track changes, symbol and prefix
 * restoration, renaming, catalog replacement, field handling, hidden markup removal, run
 * reintroduction, comment-range pruning and SDT processing. The catalogs and the move-track store
 * are fields loaded on first use and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.SchemataCreator;
using System.Xml.Schema;
using Aspose.Words.Saving;
using RentaZo.DocConverters.OpenXML.Framework;

namespace RentaZo.DocConverters.DOCX
{
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter
    {
        #region Private methods



        /// <summary>
        /// Find the first tag 'rPr' start position in a list, as an index, and returns it.
        /// </summary>
		private int FindNextRPr(List<ITransUnitObject> list, int rPrIdx, int length = -1)
		{
			// A negative length means search to the end of the list, and any length is clamped to
			// list.Count so the loop never indexes past the end.
			if (length < 0)
			{
				length = list.Count;
			}
			length = Math.Min(length, list.Count);
			// The search includes rPrIdx itself, so a call with rPrIdx 5 returns 5 when that
			// object is an rPr.
			for (int i = rPrIdx; i < length; i++)
			{
                if (list[i] is TransUnitElement)
                {
                    TransUnitElement te = (TransUnitElement)list[i];
                    if (te.LocalName == "rPr")
                    {
                        return i;
                    }
                }
			}
			
			// -1 means no rPr element exists in the range from rPrIdx up to length.
			return -1;
		}

        /// <summary>
        /// When rpr tag found inside instruction text, search backwards for the starting hyperlink tag an return its index.
        /// If rpr tag is at the end of the paragraph hyperlink can't bee present so returns -1.
        /// </summary>
		private int GetStartingHyperlinkElementIndexBeforeRpr(List<ITransUnitObject> list, int rprStartPosition)
		{
			// Searches only when the rPr is not the first object and at least three objects follow
			// it; otherwise it returns -1 straight away.
			if (rprStartPosition > 0 && rprStartPosition < list.Count - 3)
			{
				// Walks backwards, and the first non-empty hyperlink found decides the result: a
				// close tag means the rPr comes after a finished hyperlink, so -1; an open tag's
				// index is returned. Empty hyperlink elements are skipped.
				for (int i = rprStartPosition - 1; i >= 0; i--)
				{
					if (list[i] is TransUnitElement)
					{
						TransUnitElement hyperlink = (TransUnitElement)list[i];
						if (hyperlink.LocalName == "hyperlink" && !hyperlink.IsEmpty)
						{
							if (hyperlink.IsClose)
							{
								return -1;
							}
							if (!hyperlink.IsClose)
							{
								return i;
							}
						}
					}
				}				
				return -1;
			}
			return -1;
		}

        /// <summary>
        /// When rpr tag found inside instruction text, search forwards for the ending hyperlink tag an return its index.
        /// If rpr tag is at the end of the paragraph hyperlink can't bee present so returns -1.
        /// In cases when the hyperlink list is very long and the single hyperlink element is on the other end,
        /// there could be more inner strats, so the algorytm has to handle this.
        /// </summary>
		private int GetEndingHyperlinkElementIndexAfterRpr(List<ITransUnitObject> list, int rprEndPosition)
		{
			// Requires the rPr not to be first and at least one object to follow it.
			if (rprEndPosition > 0 && rprEndPosition < list.Count - 1)  
			{
                // Go forwards
                int counter = 0;
                // counter counts nested open hyperlinks so that only the close tag matching the
                // enclosing hyperlink is returned; for open, close, close after the rPr, the open
                // raises counter to 1, the first close lowers it to 0, and the second close's
                // index is returned.
                for (int i = rprEndPosition + 1; i < list.Count; i++)
                {
                    if (list[i] is TransUnitElement)
                    {
                        TransUnitElement hyperlink = (TransUnitElement)list[i];
                        if (hyperlink.LocalName == "hyperlink" && !hyperlink.IsEmpty)
                        {
                            if (!hyperlink.IsClose)
                            {
                                // found internal open link
                                counter++;
                            }
                            else if (hyperlink.IsClose)
                            {
                                if (counter == 0)
                                    return i;
                                else
                                    counter--;
                            }
                        }
                    }
                }

				return -1;
			}
			return -1;
		}

		/// <summary>
		/// Inserts the simple formatting tags at the given index and returns the number of inserted objects.
		/// </summary>
		private int InsertStartFormatingTags(List<ITransUnitObject> list, bool actBold, bool actItalic, bool actRtl, bool actUnderlined, bool subscript, bool superscript, int startindex)
		{
			// Every call inserts six tags, so the returned difference is always 6.
			int countBefore = list.Count;
			// The same two attribute instances are attached to every inserted tag.
			TransUnitAttribute openAttribute = new TransUnitAttribute("transform", null, "open");
			TransUnitAttribute closeAttribute = new TransUnitAttribute("transform", null, "close");

			// Every tag goes in at the same startindex, so each later insert pushes the earlier
			// ones right; the final order is vertAlign-super, vertAlign-sub, underline-sng, rtl,
			// i, b.
			TransUnitElement tag = new TransUnitElement("b", null, true, false, true, null);
			tag.AddAttribute(actBold ? openAttribute : closeAttribute);
			list.Insert(startindex, tag);

			tag = new TransUnitElement("i", null, true, false, true, null);
			tag.AddAttribute(actItalic ? openAttribute : closeAttribute);
			list.Insert(startindex, tag);

			// Direction is carried by the tag name (rtl-on or rtl-off) rather than by a transform
			// attribute.
			tag = new TransUnitElement(actRtl ? "rtl-on" : "rtl-off", null, true, false, true, null);
			list.Insert(startindex, tag);

			tag = new TransUnitElement("underline-sng", null, true, false, true, null);
			tag.AddAttribute(actUnderlined ? openAttribute : closeAttribute);
			list.Insert(startindex, tag);

			tag = new TransUnitElement("vertAlign-sub", null, true, false, true, null);
			tag.AddAttribute(subscript ? openAttribute : closeAttribute);
			list.Insert(startindex, tag);

			tag = new TransUnitElement("vertAlign-super", null, true, false, true, null);
			tag.AddAttribute(superscript ? openAttribute : closeAttribute);
			list.Insert(startindex, tag);

			return list.Count - countBefore;
		}

		/// <summary>
		/// Each flag is overwritten only when its sub-element exists in the rPr tree; otherwise the
		/// caller's value stays, so inherited values can be passed in and refined.
		/// </summary>
		private void GetSimpleFormatings(TransUnitElement rPr, ref bool bold, ref bool italic, ref bool rtl, ref bool underlined, ref bool subscript, ref bool superscript, ref bool vanish)
		{
			TransUnitElement subTag = GetSubTag(rPr, "b");
			if (subTag != null)
			{
				bold = GetCT_OnOffValue(subTag) == OnOffType.On;
			}

			subTag = GetSubTag(rPr, "i");
			if (subTag != null)
			{
				italic = GetCT_OnOffValue(subTag) == OnOffType.On;
			}

			subTag = GetSubTag(rPr, "u");
			if (subTag != null)
			{
				// Only a single underline counts as underlined; any other underline value sets the
				// flag to false.
				underlined = GetCT_UnderlineValue(subTag) == UnderlineType.Single;
			}

			subTag = GetSubTag(rPr, "vertAlign");
			if (subTag != null)
			{
				// Both flags come from the same vertAlign element, so at most one becomes true and
				// any other alignment clears both.
				subscript = GetCT_VerticalAlignValue(subTag) == VerticalAlignmentType.Subscript;
				superscript = GetCT_VerticalAlignValue(subTag) == VerticalAlignmentType.Superscript;
			}

			subTag = GetSubTag(rPr, "rtl");
			if (subTag != null)
			{
				rtl = GetCT_OnOffValue(subTag) == OnOffType.On;
			}

			// An mmq-vanish attribute on the rPr forces vanish to true and skips the vanish
			// sub-element; the other flags have already been read at this point.
			if (rPr.HasAttribute("mmq-vanish", false))
			{
				vanish = true;
				return;
			}

			subTag = GetSubTag(rPr, "vanish");
			if (subTag != null)
			{
				vanish = GetCT_OnOffValue(subTag) == OnOffType.On;
			}
		}

		/// <summary>
		/// Depth-first search by local name: returns the element itself when it matches, otherwise
		/// the first match among its descendants in document order, or null. A null argument
		/// throws.
		/// </summary>
		private TransUnitElement GetSubTag(TransUnitElement pPr, string tagname)
		{
			if (pPr == null)
			{
				throw new Exception("Casting error.");
			}

			if (pPr.LocalName == tagname)
			{
				return pPr;
			}

			foreach (ITransUnitObject child in pPr.Childs)
			{
				TransUnitElement childElement = child as TransUnitElement;
				if (childElement != null)
				{
					TransUnitElement found = GetSubTag(childElement, tagname);
					if (found != null)
					{
						return found;
					}
				}
			}

			return null;
		}

		private string GetReferencedRStyleID(TransUnitElement rPr)
		{
			return GetReferencedStyleID(rPr, "rStyle");
		}

		private string GetReferencedPStyleID(TransUnitElement pPr)
		{
			return GetReferencedStyleID(pPr, "pStyle");
		}

		public string GetReferencedTblStyleID(TransUnitElement tblPr)
		{
			return GetReferencedStyleID(tblPr, "tblStyle");
		}

		/// <summary>
		/// Returns the val attribute of the first element named styleElementName, searching the
		/// element itself and then its children depth-first. If the element itself matches but has
		/// no val, null is returned without searching its children. A null argument throws.
		/// </summary>
		private string GetReferencedStyleID(TransUnitElement element, string styleElementName)
		{
			if (element == null)
			{
				throw new Exception("Type mismach exception.");
			}

			if (element.LocalName == styleElementName)
			{
				foreach (TransUnitAttribute att in element.Attributes)
				{
					if (att.LocalName == "val")
					{
						return att.Value;
					}
				}
			}
			else
			{
				foreach (ITransUnitObject child in element.Childs)
				{
					TransUnitElement childElement = child as TransUnitElement;
					if (childElement != null)
					{
						string styleId = GetReferencedStyleID(childElement, styleElementName);
						if (styleId != null)
						{
							return styleId;
						}
					}
				}
			}

			return null;
		}
        
		#endregion


        #region IOpenXMLCconverter implementation

		/// <summary>
		/// Always true.
		/// </summary>
		public bool UsesImportContentOrderForExport
		{
			get
			{
				return true;
			}
		}

        public TransUnit LoadConvertedForm(XmlTextReader orig, string id, out List<ErrorWarningDescription> warningIDs, List<TransUnitAttribute> specialAtts, bool inNonParagraphFile, Dictionary<string, TransUnit> transUnitsPreloaded)
		{
			// Skips forward until the reader is on the trans-unit start element.
			while (orig.NodeType != XmlNodeType.Element || orig.Name != "trans-unit") 
			{
				orig.Read();
			}

            // MoveToAttribute positions the reader on the id attribute, so Value is the id; a
            // missing or different id throws.
            if (!orig.MoveToAttribute("id"))
            {
                throw new Exception("ID missing!");
            }
            if (id != orig.Value)
            {
                throw new Exception("ID is not the expected one.");
            }

			// Moves from the start element to its first child node, where ReadObjectList begins.
			orig.Read();
			List<ITransUnitObject> list = new List<ITransUnitObject>();

            // Units whose catalogued namespace is a DrawingML one are read and processed by
            // drawingMLHelper instead of this converter's pipeline.
            if (nameSpaceCatalog.ContainsKey(id) && DrawingMLNSURIs.Contains(nameSpaceCatalog.GetNameSpaceForTransUnit(id)))
            {
				drawingMLHelper.ReadObjectList(orig, list);

				return drawingMLHelper.ProcessObjectList(list, out warningIDs, inNonParagraphFile, docExportInfo, specialAtts);
			}

			this.ReadObjectList(orig, list);

			return this.ProcessObjectList(list, out warningIDs, inNonParagraphFile, id, transUnitsPreloaded);
		}

		private void ReadObjectList(XmlTextReader orig, List<ITransUnitObject> list)
		{
			// Reads until the closing trans-unit tag, adding one object per node.
			while (orig.NodeType != XmlNodeType.EndElement || orig.Name != "trans-unit") 
			{
				XmlNodeType nodeType = orig.NodeType;
				switch (nodeType) 
				{
					// Text and both kinds of whitespace become text objects, so whitespace is
					// preserved.
					case XmlNodeType.Text:
					case XmlNodeType.SignificantWhitespace:
					case XmlNodeType.Whitespace: {
						TransUnitText item = new TransUnitText(orig.Value);
						list.Add(item);
						break;
					}
					case XmlNodeType.Element: {
						// The flags start from IsEmptyElement; _closeElement is always false here
						// because the node is an element.
						bool _openElement = orig.IsEmptyElement;
						bool _closeElement = orig.NodeType == XmlNodeType.EndElement;
						
						List<TransUnitAttribute> atts = new List<TransUnitAttribute>();

						bool typeIndicatorsAlreadyRead = false;

						// A transform or tagtype attribute overrides the flags (open clears both,
						// close sets the close flag, openclose sets the first flag) and is not
						// copied into atts.
						while (orig.MoveToNextAttribute()) 
						{
							// A second type indicator must match the flags set by the first,
							// otherwise it throws; unknown values throw as well.
							if (typeIndicatorsAlreadyRead)
							{	
								if (orig.Name == "transform" || orig.Name == "tagtype")
								{
									bool openFromTag;
									bool closeFromTag;
									switch (orig.Value)
									{
										case "o":
										case "open":
											openFromTag = false;
											closeFromTag = false;
											break;
										case "c":
										case "close":
											openFromTag = false;
											closeFromTag = true;
											break;
										case "oc":
										case "openclose":
											openFromTag = true;
											closeFromTag = false;
											break;
										default:
											throw new Exception("Unexpected type.");
									}

									if ((_closeElement != closeFromTag) || (_openElement != openFromTag))
								    {
								        throw new Exception("Two type indicators are not allowed");
								    }
								}								
							}

							if (orig.Name == "transform" || orig.Name == "tagtype")
							{
								typeIndicatorsAlreadyRead = true;
								switch (orig.Value)
								{
									case "o":
									case "open":
										_openElement = false;
										_closeElement = false;
										continue;
									case "c":
									case "close":
										_openElement = false;
										_closeElement = true;
										continue;
									case "oc":
									case "openclose":
										_openElement = true;
										_closeElement = false;
										continue;
									default:
										throw new Exception("Unexpected type.");
								}
								
							}
							// Every other attribute is kept by name and value with a null
							// namespace.
							TransUnitAttribute item2 = new TransUnitAttribute(orig.Name, null, orig.Value);
							atts.Add(item2);
						}
						// Returns the reader from the attributes to the element so that orig.Name
						// is the element name again.
						orig.MoveToElement();

						TransUnitElement element = new TransUnitElement(
							TransUnitElement.GetInlineName(orig.Name), null, _openElement, 
							_closeElement, true, null);

						foreach (TransUnitAttribute att in atts) 
						{
							element.AddAttribute(att);
						}
						list.Add(element);
						break;
					}
					case XmlNodeType.EndElement: {
						// Only end tags whose names contain "struct-" are accepted; any other end
						// tag throws.
						if (!orig.Name.Contains("struct-"))
						{
							throw new Exception("Close tags should be structural.");
						}

						TransUnitElement item3 = new TransUnitElement(
							TransUnitElement.GetInlineName(orig.Name), null, false, true, true, null);
						list.Add(item3);
						break;
					}
					// Any other node type, for example a comment or CDATA, throws.
					default: {
						throw new Exception("Unexpected nodetype.");
					}
				}
				orig.Read();
			}
		}

        private TransUnit ProcessObjectList(List<ITransUnitObject> list, out List<ErrorWarningDescription> warningIDs, bool inNonParagraphFile, string transUnitId, Dictionary<string, TransUnit> transUnitsPreloaded)
        {
			// A fresh warnings list is created on every call.
			warningIDs = new List<ErrorWarningDescription>();

			if (inNonParagraphFile || this.numberingCatalog.IsTransUnitInlineNumbering(transUnitId))
			{
                // second condition needed because some paragraph numbering might have been wrongly tagged
				// as DrawingML source file... for some unknown reason
				return this.ProcessNumberingFormatObjectList(list, inNonParagraphFile);
			}

			// The move-track store is loaded only once, on the first unit that needs it.
			if (!this.moveTrackChangeHelper.IsLoaded)
			{
				this.moveTrackChangeHelper.LoadMoveTrackChangesStore(this.framework);
			}

			// The list is passed by reference because the move handlers may replace it with a new
			// list.
			this.HandleMoveTrackChanges(ref list, transUnitId, transUnitsPreloaded);

            this.RevertSymbols(list);

            this.RegainMMQPrefix(list);

            this.RegainNamespaceIndication(list);
            
            this.RenameTags(list, false);

			// do this before catalog objects are added
            this.RemoveHelperAttributesFromCatalogizedContent(list);

            // The structure catalogs are loaded once and catalogsLoaded keeps later calls from
            // reloading them.
            if (!catalogsLoaded)
            {
                LoadStructureCatalgos();
                
                catalogsLoaded = true;
            }

            if (!nameSpaceCatalog.IsLoaded)
            {
                nameSpaceCatalog.LoadFromFile(framework);
            }
         

            // From here each step works on the list left by the step before, so the order of these
            // calls matters.
            this.ReplaceNonimportableCatalogEntries(list);
           
            this.ProcessFieldCharInstructionTextParts(list, false, warningIDs);
            
			// to be done before re-introducing text runs, otherwise formatting of text may unnecessarily split segments
			this.RemoveHiddenAndExcludedContentMarkup(list);

            this.ReintroduceTextRuns(list);
            

            //Filter out adjecent commentRangeEnd and commentRangeStart tags
            for (int i = list.Count - 1; i > 0 ; i--)
            {
                if (list[i] is TransUnitElement && list[i - 1] is TransUnitElement) 
                {
                    TransUnitElement rgEnd = (TransUnitElement)list[i];
                    TransUnitElement rgStart = (TransUnitElement)list[i - 1];

                    if (rgEnd.Name == "w:commentRangeEnd"
                        && rgStart.Name == "w:commentRangeStart"
                        && rgStart.GetAttributeValue("id", true) == rgEnd.GetAttributeValue("id", true))
                    {
                        list.RemoveRange(i - 1, 2);
                        // Together with the loop's own decrement, this continues with the object
                        // before the removed pair.
                        i--;
                    }
                }
            }
			
			// SDT parts are processed last, on the final list.
			ProcessSDTParts(list, false);
			
			TransUnit ret = new TransUnit();            
			ret.Objects = list;
            return ret;
        }

		private TransUnit ProcessNumberingFormatObjectList(List<ITransUnitObject> list, bool inNonParagraphFile)
		{
			TransUnit ret = new TransUnit();

			// Removes every element except "l" placeholders, working backwards so that removals do
			// not disturb the indexes still to visit; any non-text object is assumed to be an
			// element.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (!(list[i] is TransUnitText))
				{
					TransUnitElement el = (TransUnitElement)list[i];

					if (el.Name != "l")
					{
						list.RemoveAt(i);
					}
				}
			}

			// Builds one string in which text is kept and each "l" becomes "%" plus its depth; for
			// example, text "Chapter ", an l with depth 1 and text "." give "Chapter %1.".
			string res = "";
			foreach (ITransUnitObject tuo in list)
			{
				if (tuo is TransUnitText)
				{
					res += (tuo as TransUnitText).Value;
				}
				else if (tuo is TransUnitElement)
				{
					TransUnitElement ph = tuo as TransUnitElement;
					res += "%" + ph.GetAttributeValue("depth");
				}
			}

			// In non-paragraph files the string is wrapped by the linearization helper as a level
			// text; otherwise it is added as plain text.
			if (inNonParagraphFile)
			{
				var lvlText = DOCXLinearizationHelper.CreateNumberingLvlText(res);
				ret.Objects.Add(lvlText);
			}
			else
			{
				ret.Objects.Add(new TransUnitText(res));
			}
			
			return ret;
		}

		#region Handle move track changes

		/// <summary>
		/// Handles move to and move from track changes.
		/// </summary>
		private void HandleMoveTrackChanges(ref List<ITransUnitObject> list, string transUnitId, Dictionary<string, TransUnit> transUnitsPreloaded)
		{
			// The moveTo pass runs first, so the moveFrom pass sees the list it produced.
			this.HandleMoveToTrackChanges(ref list, transUnitId);

			this.HandleMoveFromTrackChanges(ref list, transUnitId, transUnitsPreloaded);
		}

		private void HandleMoveToTrackChanges(ref List<ITransUnitObject> list, string transUnitId)
		{
			// process move to tre-chabge object list
			if (list.Any(item => item is TransUnitElement && (item as TransUnitElement).LocalName == "mmq-moveTo"))
			{
				// When the list has any mmq-moveTo element, every object is fed in order to a
				// fresh helper that builds the replacement list; mmq-ins and mmq-del are handled
				// as track changes and everything else is passed through.
				DOCXMoveTrackChangeExportObjectListProcessingHelper h = new DOCXMoveTrackChangeExportObjectListProcessingHelper();

				for (int i = 0; i < list.Count; ++i)
				{
					if (!(list[i] is TransUnitElement))
					{
						h.HandleNonTrackChangeObject(list[i]);
						continue;
					}

					TransUnitElement el = list[i] as TransUnitElement;
					switch (el.LocalName)
					{
						case "mmq-moveTo":
							h.HandleMoveToTrackChange(el, this.moveTrackChangeHelper, transUnitId);
							continue;
						case "mmq-ins":
						case "mmq-del":
							h.HandleTrackChange(el);
							continue;
						default:
							h.HandleNonTrackChangeObject(el);
							continue;
					}

				}

				// replace the object list with the new objectlist
				list = h.GetReplacementList;
			}
		}

		private void HandleMoveFromTrackChanges(ref List<ITransUnitObject> list, string transUnitId, Dictionary<string, TransUnit> transUnitsPreloaded)
		{
			// Runs only when an mmq-moveFrom element exists; only those elements are resolved
			// against the move-track store, and all other objects, including ins and del elements,
			// are passed through unchanged.
			if (list.Any(item => item is TransUnitElement && (item as TransUnitElement).LocalName == "mmq-moveFrom"))
			{
				DOCXMoveTrackChangeExportObjectListProcessingHelper h = new DOCXMoveTrackChangeExportObjectListProcessingHelper();

				for (int i = 0; i < list.Count; ++i)
				{
					if (!(list[i] is TransUnitElement))
					{
						h.HandleNonTrackChangeObject(list[i]);
						continue;
					}

					TransUnitElement te = list[i] as TransUnitElement;

                    if (te.LocalName == "mmq-moveFrom")
                    {
						h.HandleMoveFromTrackChange(te, this.moveTrackChangeHelper, transUnitId);
                    }
					else
					{
						h.HandleNonTrackChangeObject(list[i]);
                    }
				}

				list = h.GetReplacementList;
			}
		}

		#endregion

		private void RevertSymbols(List<ITransUnitObject> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Any non-text object is assumed to be an element.
				if (!(list[i] is TransUnitText))
				{
					TransUnitElement te = (TransUnitElement)list[i];
					// Only sym elements carrying both mqc and char attributes are replaced, each
					// by a single character.
					if (te.Name == "sym" && te.HasAttribute("mqc", false) && te.HasAttribute("char", false)) 
					{
						string charCode = te.GetAttributeValue("char");
						// char is parsed as hexadecimal, so "41" becomes 65 and is replaced by the
						// text "A"; a value that is not hexadecimal makes Convert throw.
						int charcode = Convert.ToInt32(charCode, 16);

						TransUnitText replacement = new TransUnitText(((char)charcode).ToString());

						list[i] = replacement;
					}
				}
			}
		}

		private void RemoveHiddenAndExcludedContentMarkup(List<ITransUnitObject> list)
		{
			// Walks backwards so that removals keep the remaining indexes valid. Only the marker
			// elements are removed, and any text between them stays in the list.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i] is TransUnitElement)
				{
					TransUnitElement te = (TransUnitElement)list[i];
					if (te.LocalName == "excl-ext" || te.LocalName == "excl-int" || te.LocalName == "hidden")
					{
						list.RemoveAt(i);
					}
				}
			}
		}

		#endregion
    }
}
