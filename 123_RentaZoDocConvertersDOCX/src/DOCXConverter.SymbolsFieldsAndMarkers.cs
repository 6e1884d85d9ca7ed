/*
 * Rewrites a flat list of ITransUnitObject texts and elements in place during DOCX conversion. On
 * import it splits texts by symbol, swaps the elements named in a fixed switch for replacement
 * tags from structure catalogs, and turns Word fields built from fldChar begin/end markers and
 * instrText into compact tags: idx/idxm markers for index entries and btn elements for MACROBUTTON
 * fields. On export the reverse methods rebuild the fldChar and instrText runs from those tags.
 * The same scIndexHeadAndTailCatalog and scIndexMidCatalog are passed to IndexInterpreter on
 * import and read by id attribute on export. Every method edits the list it is given, so removals
 * and insertions are ordered, often back to front, to keep the indexes still in use valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    #region Public Classes used by the Converter

    

    /// <summary>
    /// Microsoft Office's proper documents are represented by this class.
    /// </summary>
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
    {
        /// <summary>
        /// Replaces each TransUnitText with the objects that SplitBySymbol(true) returns for it, at
        /// the same position.
        /// </summary>
        private void ConvertSymbols(List<ITransUnitObject> cleaned)
        {
            // Walks backwards so that splitting one text into several objects only shifts entries
            // that have already been handled.
            for (int i = cleaned.Count - 1; i >= 0; i--)
            {
                if (cleaned[i] is TransUnitText)
                {
                    List<ITransUnitObject> symbols = (cleaned[i] as TransUnitText).SplitBySymbol(true);
                    cleaned.RemoveAt(i);
                    cleaned.InsertRange(i, symbols);
                }
            }
        }

        /// <summary>
        /// Goes through the list front to back and replaces each element whose local name appears
        /// in the switch with a replacement tag, at the same index. An element without a catalog is
        /// put back as itself, but it can still gain an rprid attribute or be renamed.
        /// </summary>
        private void CatalogezeNonimportableContent(List<ITransUnitObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is TransUnitElement)
                {
                    TransUnitElement element = list[i] as TransUnitElement;
                    StructureCatalog catalog = null;
                    TransUnitElement drawElement = null;
                    // Names with a catalog are stored in it; names in the long case group keep
                    // catalog null and pass through; any other element is skipped by the default
                    // continue.
                    switch (element.LocalName)
                    {
                        case "instrText":
                            catalog = scInstrTextCatalog;
                            break;
                        case "delInstrText":
                            catalog = scDelInstrTextCatalog;
                            break;
                        case "customXml":
                            catalog = scCustomXmlCatalog;
                            break;
                        case "oMathPara":
                            catalog = scOMathParaCatalog;
                            break;
                        case "oMath":
                            catalog = scOMathCatalog;
                            break;
                        case "object":
                            catalog = scObjectCatalog;
                            break;
                        case "fldSimple":
                        case "fldChar":
                            catalog = scFldCharCatalog;
                            break;
                        case "ruby":
                            catalog = scRubyCatalog;
                            break;
                        case "drawing":
                            catalog = scDrawingCatalog;
                            // Only drawing elements set drawElement, so alt texts are copied only
                            // for drawings.
                            drawElement = list[i] as TransUnitElement;
                            break;
                        case "sdtOpen":
                            catalog = scSdtCatalog;
                            break;
                        case "sdtClose":
                        case "monthLong":
                        case "yearShort":
                        case "hyperlink":
                        case "pgNum":
                        case "mq-nt":
                        case "dayLong":
                        case "ptab":
                        case "sym":
                        case "tab":
                        case "bookmarkEnd":
                        case "footnoteRef":
                        case "bookmarkStart":
                        case "br":
                        case "nt":
                        case "commentRangeEnd":
                        case "commentRangeStart":
                        case "footnoteReference":
                        case "dayShort":
                        case "yearLong":
                        case "mmq-pict":
                        case "monthShort":
                        case "endnoteRef":
                        case "endnoteReference":
                            break;
                        default:
                            continue;
                    }

                    string rsid = null;

                    // Finds the nearest object on each side that is not a formatting element; rpr
                    // counts as a stop. A result of -1 or list.Count means the search ran off that
                    // end.
                    int possibleFormattingTagIndex = FindFirstNonFormatingObject(list, i - 1, false);
                    int nextDisplayableIndex = FindFirstNonFormatingObject(list, i + 1, true);

                    // When the element sits directly inside an open rpr and a close rpr, with only
                    // formatting elements between them, that rpr pair is taken out and its first
                    // attribute value is kept as rsid. The open rpr must then have at least one
                    // attribute.
                    if (possibleFormattingTagIndex >= 0 && nextDisplayableIndex < list.Count)
                    {
                        ITransUnitObject possFormatTrans = list[possibleFormattingTagIndex];
                        ITransUnitObject nextDispTrans = list[nextDisplayableIndex];
                        if (possFormatTrans is TransUnitElement && nextDispTrans is TransUnitElement)
                        {
                            TransUnitElement possFormatTransEl = possFormatTrans as TransUnitElement;
                            TransUnitElement nextDispTransEl = nextDispTrans as TransUnitElement;
                            if (possFormatTransEl.LocalName.ToLower(CultureInfo.InvariantCulture) == "rpr" && !possFormatTransEl.IsClose && nextDispTransEl.LocalName.ToLower(CultureInfo.InvariantCulture) == "rpr" && nextDispTransEl.IsClose)
                            {
                                rsid = possFormatTransEl.Attributes[0].Value;
                            }
                        }
                    }

                    if (rsid != null)
                    {
                        list.RemoveAt(nextDisplayableIndex);//first delete the end tag, because its index is higher!
                        list.RemoveAt(possibleFormattingTagIndex);
                        // The open rpr was before index i, so removing it moves the current
                        // element down by one. Removing the close rpr after i does not move it.
                        i--;
                    }

                    // A structure is cataloged only the first time it is seen; later duplicates
                    // reuse the same catalog entry when the replacement is fetched.
                    if (catalog != null && !catalog.ContainsStructure(element))
                    {
                        catalog.CatalogizeStructure(element);
                    }
                    list.RemoveAt(i);
                    TransUnitElement replacement;
                    if (catalog != null)
                    {
                        replacement = catalog.GetReplacementTagForStructure(element, true);
                    }
                    else
                    {
                        replacement = element;
                    }
                    // Keeps the removed rpr pair's value on the replacement as rprid, so it is not
                    // lost with the tags.
                    if (rsid != null)
                    {
                        replacement.AddAttribute(new TransUnitAttribute("rprid", null, rsid));
                    }

                    // A replacement named sdt is made an open tag, and an element named sdtClose
                    // becomes a close tag renamed sdt, so both halves share one name.
                    if (replacement.LocalName == "sdt")
                    {
                        replacement.ChangeType(ExITagType.Open);
                    }
                    if (replacement.LocalName == "sdtClose")
                    {
                        replacement.ChangeType(ExITagType.Close);
                        replacement.RenameTag("sdt");
                    }

                    if (configuration.ImportAltTexts)
                    {
                        extractAltTextsFromDrawingAddThemAsAttributesToReplacement(drawElement, replacement);
                    }
                    list.Insert(i, replacement);
                }
            }
        }


        /// <summary>
        /// Copies the title and descr attributes of the drawing's wp:docPr child onto the
        /// replacement as mmq-alttitle and mmq-altdescr. It does nothing when draw is null or has
        /// no docPr, and an absent attribute is simply not copied.
        /// </summary>
        private void extractAltTextsFromDrawingAddThemAsAttributesToReplacement(TransUnitElement draw, TransUnitElement repl)
        {
            if (draw != null)
            {
                TransUnitElement docPr = draw.GetChildElement("wp:docPr", true);
                if (docPr != null)
                {
                    if (docPr.HasAttribute("title", true))
                    {
                        repl.AddAttribute(new TransUnitAttribute("mmq-alttitle", null, docPr.GetAttributeValue("title")));
                    }
                    if (docPr.HasAttribute("descr", true))
                    {
                        repl.AddAttribute(new TransUnitAttribute("mmq-altdescr", null, docPr.GetAttributeValue("descr")));
                    }
                }
            }

        }


        /// <summary>
        /// Starts at startIdx and moves one step at a time in the given direction, passing over
        /// formatting elements. It stops at the first text, the first element not in
        /// FormattingElements, or any rpr, and returns that index. It returns -1 or list.Count when
        /// it reaches an end first. Example: for [rpr, f, X] with f a formatting element and
        /// startIdx 1 going backwards, f is passed over and 0 is returned.
        /// </summary>
        private int FindFirstNonFormatingObject(List<ITransUnitObject> list, int startIdx, bool increasing)
        {
            int i = startIdx;
            // The bounds include -1 and list.Count so the boundary check below can return them.
            // Callers pass i - 1 and i + 1, which stay within that range, so the loop always runs.
            while (i <= list.Count && i >= -1)
            {
                if (i == -1 || i == list.Count)
                {
                    return i;
                }
                if (!(list[i] is TransUnitElement))
                {
                    return i;
                }
                TransUnitElement element = list[i] as TransUnitElement;
                //one place where the formatting invariant property of non-formatting tags is used
                List<string> formatingTags = new List<string>(FormattingElements);
                // rpr is always treated as a stop, even if FormattingElements lists it, because
                // callers look for the enclosing rpr pair.
                if (!formatingTags.Contains(element.LocalName) || element.LocalName == "rpr")
                {
                    return i;
                }
                if (increasing)
                {
                    i++;
                }
                else
                {
                    i--;
                }
            }
            throw new Exception("Something is wrong if this line is reached.");
        }



        /// <summary>
        /// Calls LooseNamespace on every object with the namespaces held in
        /// drawingMLHelper.RemovedNamespaces.
        /// </summary>
        private void LooseNamespaceIndication(List<ITransUnitObject> list)
        {
            foreach (ITransUnitObject transUnitObject in list)
            {
                transUnitObject.LooseNamespace(drawingMLHelper.RemovedNamespaces);
            }
        }


        /// <summary>
        /// Index markers are handled before macro buttons in both directions, so each macro button
        /// pass sees the list that the index pass has already rewritten.
        /// </summary>
        private void ProcessFieldCharInstructionTextParts(List<ITransUnitObject> list, bool import, List<ErrorWarningDescription> exportWarningIDs)
        {
            if (import)
            {
                ProcessIndexMarkersAtImport(list);
                ProcessMacroButtonsAtImport(list);
            }
            else
            {
                ProcessIndexMarkersAtExport(list, exportWarningIDs);
                ProcessMacroButtonsAtExport(list);
            }
        }


        /// <summary>
        /// Replaces every btn element with a field made of three objects: a begin fldChar, an
        /// instrText holding " MACROBUTTON " plus the name attribute and, if present, the dt text
        /// with each quote escaped, and an end fldChar. Example: name Go and dt Say "hi" give "
        /// MACROBUTTON Go Say \"hi\"".
        /// </summary>
        private void ProcessMacroButtonsAtExport(List<ITransUnitObject> list)
        {
            // Goes backwards because each replacement adds two entries, which would move every
            // later index.
            for (int k = list.Count - 1; k >= 0; k--)
            {
                TransUnitElement el = list[k] as TransUnitElement;

                if (el != null && el.Name == "btn")
                {
                    TransUnitElement fldCharBegin = new TransUnitElement("w:fldChar", null, true, false, true, null);
                    fldCharBegin.AddAttribute(new TransUnitAttribute("w:fldCharType", null, "begin"));
                    TransUnitElement instrText = new TransUnitElement("w:instrText", null, false, false, false, null);
                    instrText.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));
                    string newFieldText = " MACROBUTTON " + el.GetAttributeValue("name");
                    if (el.GetAttributeValue("dt").Length > 0)
                    {
                        newFieldText += " " + el.GetAttributeValue("dt").Replace("\"", "\\\"");
                    }
                    instrText.Childs.Add(new TransUnitText(newFieldText));

                    TransUnitElement fldCharEnd = new TransUnitElement("w:fldChar", null, true, false, true, null);
                    fldCharEnd.AddAttribute(new TransUnitAttribute("w:fldCharType", null, "end"));


                    // All three inserts use index k, so they go in reverse order to end up as
                    // begin, instrText, end.
                    list.RemoveAt(k);
                    list.Insert(k, fldCharEnd);
                    list.Insert(k, instrText);
                    list.Insert(k, fldCharBegin);
                }
            }
        }


        /// <summary>
        /// Scans forward for an open idx, notes each idxm index until the matching close idx, and
        /// then rewrites that range. If every object between the two tags is text or an allowed
        /// element, the range becomes a field: begin fldChar, the head instrText, the contents with
        /// idxm and texts turned into instrText, the tail instrText and end fldChar. Otherwise the
        /// idx and idxm tags are dropped and warning 2001 is recorded once. A final pass removes
        /// any idx tag left unpaired.
        /// </summary>
        private void ProcessIndexMarkersAtExport(List<ITransUnitObject> list, List<ErrorWarningDescription> exportWarningIDs)
        {
            int possibleIdxOpenElementIndex = -1;
            int possibleIdxCloseElementIndex = -1;
            List<int> idxmIndexes = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is TransUnitElement)
                {
                    TransUnitElement element = list[i] as TransUnitElement;
                    if (possibleIdxOpenElementIndex < 0 && element.Name == "idx" && !element.IsClose)
                    {
                        possibleIdxOpenElementIndex = i;
                        continue;
                    }
                    if (possibleIdxOpenElementIndex >= 0 && possibleIdxCloseElementIndex < 0 && element.Name == "idx" && element.IsClose)
                    {
                        possibleIdxCloseElementIndex = i;
                    }

                    // The idxm indexes are only gathered between an open idx and its close, so
                    // they all fall inside the range that is rewritten.
                    if (possibleIdxOpenElementIndex >= 0 && possibleIdxCloseElementIndex < 0 && element.Name == "idxm")
                    {
                        idxmIndexes.Add(i);
                    }

                    if (possibleIdxCloseElementIndex >= 0)
                    {
                        bool containsInvalidObjectsBetweenTheTwoIdxs = false;
                        Dictionary<int, ITransUnitObject> saveNobreakHyphenTexts = new Dictionary<int, ITransUnitObject>();

                        // A non-text object is allowed if it is an rpr, a formatting element,
                        // vertAlign, noBreakHyphen, idxm, fldSimple, fldChar or instrText,
                        // compared in lower case. An object that is neither text nor element gets
                        // a null name and counts as invalid.
                        for (int j = possibleIdxOpenElementIndex + 1; j < possibleIdxCloseElementIndex; j++)
                        {
                            if (!(list[j] is TransUnitText))
                            {
                                TransUnitElement te = list[j] as TransUnitElement;
                                string loweredLocalName = te?.LocalName.ToLowerInvariant();

                                if (!(loweredLocalName == "rpr" ||
                                        FormattingElements.Any(
                                            (x => x.ToLowerInvariant() == loweredLocalName)) ||
                                        loweredLocalName == "vertalign" ||
                                        loweredLocalName == "nobreakhyphen" ||
                                        loweredLocalName == "idxm" ||
                                        loweredLocalName == "fldsimple" ||
                                        loweredLocalName == "fldchar" ||
                                        loweredLocalName == "instrtext"))
                                {
                                    containsInvalidObjectsBetweenTheTwoIdxs = true;
                                    break;
                                }
                            }
                            // Records each text object by index so it can be turned into instrText
                            // in place later.
                            if (list[j] is TransUnitText ||
                                (list[j] is TransUnitElement && (list[j] as TransUnitElement).LocalName.ToLower(CultureInfo.InvariantCulture) == "noBreakHyphen"))
                            {
                                saveNobreakHyphenTexts.Add(j, list[j]);
                            }

                        }

                        if (containsInvalidObjectsBetweenTheTwoIdxs) //ignore the indexentry, if it is not understandable by rentaZo
                        {
                            if (exportWarningIDs.Find(x => x.TypeId == 2001) == null)
                            {
                                exportWarningIDs.Add(new ErrorWarningDescription(2001, new ErrorWarningData()));
                            }
                            // Removes from the highest index down: the close idx first, then the
                            // idxm tags from last to first, then the open idx. This keeps every
                            // stored index valid until it is used.
                            list.RemoveAt(possibleIdxCloseElementIndex);
                            for (int j = idxmIndexes.Count - 1; j >= 0; j--)
                            {
                                list.RemoveAt(idxmIndexes[j]);
                            }
                            idxmIndexes.Clear();
                            list.RemoveAt(possibleIdxOpenElementIndex);
                        }
                        else
                        {
                            TransUnitElement beginFldChar = new TransUnitElement("w:fldChar", null, true, false, true, null);
                            beginFldChar.AddAttribute(new TransUnitAttribute("w:fldCharType", null, "begin"));

                            // The open idx's id picks the head text from
                            // scIndexHeadAndTailCatalog. Without an id or a catalog entry, the
                            // head defaults to ' XE "'.
                            string firstXeText = (list[possibleIdxOpenElementIndex] as TransUnitElement).HasAttribute("id", false) ? (list[possibleIdxOpenElementIndex] as TransUnitElement).GetAttributeValue("id") : string.Empty;
                            TransUnitElement indexInstrText = new TransUnitElement("w:instrText", null, false, false, false, null);
                            indexInstrText.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));

                            string newInstrTextOpenIdx = scIndexHeadAndTailCatalog.GetStructure(firstXeText) != null ? scIndexHeadAndTailCatalog.GetStructure(firstXeText).ToString() : " XE \"";

                            indexInstrText.Childs.Add(new TransUnitText(newInstrTextOpenIdx));

                            string secondXeText = (list[possibleIdxCloseElementIndex] as TransUnitElement).GetAttributeValue("id");
                            TransUnitElement indexInstrText2 = new TransUnitElement("w:instrText", null, false, false, false, null);
                            indexInstrText2.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));

                            // The tail defaults to a single quote mark when the close idx's id has
                            // no entry or the entry's text is empty.
                            newInstrTextOpenIdx = scIndexHeadAndTailCatalog.GetStructure(secondXeText) == null || string.IsNullOrEmpty(scIndexHeadAndTailCatalog.GetStructure(secondXeText).ToString()) ? "\"" : scIndexHeadAndTailCatalog.GetStructure(secondXeText).ToString();
                            indexInstrText2.Childs.Add(new TransUnitText(newInstrTextOpenIdx));

                            TransUnitElement endFldChar = new TransUnitElement("w:fldChar", null, true, false, true, null);
                            endFldChar.AddAttribute(new TransUnitAttribute("w:fldCharType", null, "end"));

                            // Each idxm is swapped one for one with an instrText holding its
                            // scIndexMidCatalog text, or an empty text. Nothing moves, so the
                            // stored indexes stay valid.
                            for (int m = idxmIndexes.Count - 1; m >= 0; m--)
                            {
                                int currentIdxmIndex = idxmIndexes[m];

                                string idxmText = (list[currentIdxmIndex] as TransUnitElement).GetAttributeValue("id");
                                TransUnitElement idxmInstrText = new TransUnitElement("w:instrText", null, false, false, false, null);
                                idxmInstrText.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));
                                newInstrTextOpenIdx = scIndexMidCatalog.GetStructure(idxmText) != null ? scIndexMidCatalog.GetStructure(idxmText).ToString() : "";
                                idxmInstrText.Childs.Add(new TransUnitText(newInstrTextOpenIdx));
                                list.RemoveAt(currentIdxmIndex);
                                list.Insert(currentIdxmIndex, idxmInstrText);
                                idxmIndexes.Remove(currentIdxmIndex);
                            }

                            // Field code may not hold plain runs, so each saved text is put back
                            // as instrText with its quotes escaped, at the same index. Example:
                            // a"b becomes a\"b.
                            foreach (var pair in saveNobreakHyphenTexts)
                            {
                                if (pair.Value is TransUnitText)
                                {
                                    string oldValue = (pair.Value as TransUnitText).Value;
                                    TransUnitElement nbElement = new TransUnitElement("w:instrText", null, false, false, false, null);
                                    nbElement.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));
                                    newInstrTextOpenIdx = oldValue.Replace("\"", "\\\"");
                                    nbElement.Childs.Add(new TransUnitText(newInstrTextOpenIdx));
                                    list[pair.Key] = nbElement;
                                }
                                else
                                {
                                    list[pair.Key] = pair.Value;
                                }
                            }

                            // The close idx becomes the tail instrText followed by the end
                            // fldChar. This adds one entry after the close position, and that
                            // position is still behind the open index.
                            list.RemoveAt(possibleIdxCloseElementIndex);
                            list.Insert(possibleIdxCloseElementIndex, endFldChar);
                            list.Insert(possibleIdxCloseElementIndex, indexInstrText2);

                            // Looks at the object just before the new tail instrText. If it is a
                            // formatting element, it is moved to sit between the tail instrText
                            // and the end fldChar.
                            int possibleFormattingTagIndex = possibleIdxCloseElementIndex - 1;
                            if (possibleFormattingTagIndex >= 0 &&
                                !(list[possibleFormattingTagIndex] is TransUnitText) &&
                                list[possibleFormattingTagIndex] is TransUnitElement &&
                                FormattingElements.Any(x => x.ToLowerInvariant() ==
                                                            (list[possibleFormattingTagIndex] as TransUnitElement)
                                                                .LocalName.ToLowerInvariant()))
                            {
                                //the rPr (with the rsid attribute) really have to follow the closing idx tag, but we can't be sure that this is our first xe field that is closed here.
                                //In editing-only situations, Word indeed corrupts the xe field with this rPr tag.
                                ITransUnitObject temp = list[possibleFormattingTagIndex];
                                list.RemoveAt(possibleFormattingTagIndex);
                                list.Insert(possibleFormattingTagIndex + 1, temp);
                            }

                            // The open idx is replaced last because it has the lowest index, so
                            // the earlier edits further on did not shift it. Two inserts at the
                            // same index leave the begin fldChar before the head instrText.
                            list.RemoveAt(possibleIdxOpenElementIndex);
                            list.Insert(possibleIdxOpenElementIndex, indexInstrText);
                            list.Insert(possibleIdxOpenElementIndex, beginFldChar);
                        }

                        // Scanning resumes just after the open position, and both markers are
                        // reset so the next idx pair starts fresh.
                        i = possibleIdxOpenElementIndex;
                        possibleIdxOpenElementIndex = -1;
                        possibleIdxCloseElementIndex = -1;
                    }
                }
            }

            

            // Any idx still present had no partner. It is removed, with warning 2001 added only if
            // it is not already in the list.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] is TransUnitElement)
                {
                    TransUnitElement element = list[i] as TransUnitElement;
                    if (element.Name == "idx")
                    {
                        if (exportWarningIDs.Find(x => x.TypeId == 2001) == null)
                        {
                            exportWarningIDs.Add(new ErrorWarningDescription(2001, new ErrorWarningData()));
                        }
                        list.RemoveAt(i);
                    }
                }
            }

        }

        /// <summary>
        /// Does nothing unless configuration.ImportIndexEntries is set. Otherwise it walks the
        /// fldChar begin/end pairs front to back and passes each range that has an instrText after
        /// its begin to IndexInterpreter, along with the two index catalogs.
        /// </summary>
        private void ProcessIndexMarkersAtImport(List<ITransUnitObject> list)
        {
            if (!configuration.ImportIndexEntries)
            {
                return;
            }
            InstrTextHelper ihelper = new InstrTextHelper();
            int firstBeginIdx = ihelper.FindFirstFldChar(list, 0, "begin");
            int firstEndIdx = ihelper.FindFirstFldChar(list, 0, "end");
            // An end that comes before the first begin belongs to no field here, so the first end
            // after that begin is searched for instead.
            if (firstBeginIdx >= 0 && firstEndIdx >= 0 && firstBeginIdx > firstEndIdx)
            {
                firstEndIdx = ihelper.FindFirstFldChar(list, firstBeginIdx + 1, "end");
            }
            while (firstBeginIdx >= 0 || firstEndIdx >= 0)
            {
                if (firstBeginIdx >= 0)
                {
                    if (firstBeginIdx < firstEndIdx || firstEndIdx < 0)
                    {
                        int instrStart = ihelper.FindNextInstrText(list, firstBeginIdx + 1, uninterestingTagnames);
                        if (instrStart >= 0)
                        {
                            IndexInterpreter iInter = new IndexInterpreter(list);
                            iInter.SplitIndexEntryIntoComponents(uninterestingTagnames, firstBeginIdx, firstEndIdx, scIndexHeadAndTailCatalog, scIndexMidCatalog);
                        }
                    }
                }

                // If the next begin is at or after the current end, its own end is looked up. A
                // begin found before the current end, as with a nested field, leaves the end at
                // -1, so on the next pass that begin is handled as having no end. When no begin is
                // left, the end becomes -1 and the loop stops.
                firstBeginIdx = ihelper.FindFirstFldChar(list, firstBeginIdx + 1, "begin");
                if (firstBeginIdx >= firstEndIdx && firstBeginIdx >= 0)
                {
                    firstEndIdx = ihelper.FindFirstFldChar(list, firstBeginIdx + 1, "end");
                }
                else
                {
                    firstEndIdx = -1;
                }
            }
            // Runs after all entries are split so that rpr pairs left empty by the splitting can
            // be dropped.
            DeleteEmptyrPrs(list);
        }

        /// <summary>
        /// Walks backwards and pairs rpr elements in the order they are met. When nothing between
        /// two of them set skip back to false, both are removed. Skip is cleared by non-empty text
        /// or by an element whose name is in neither FormattingElements nor
        /// formatingInvariantTagnames.
        /// </summary>
        private void DeleteEmptyrPrs(List<ITransUnitObject> objectList)
        {

            bool skip = false;
            int lastrPrIndex = -1;
            for (int i = objectList.Count - 1; i >= 0; i--)
            {
                if ((objectList[i] is TransUnitText && !string.IsNullOrEmpty((objectList[i] as TransUnitText).Value)) || (objectList[i] is TransUnitElement && !FormattingElements.Contains((objectList[i] as TransUnitElement).Name) && !formatingInvariantTagnames.Contains((objectList[i] as TransUnitElement).Name)))
                {
                    skip = false;
                }


                if (objectList[i] is TransUnitElement && (objectList[i] as TransUnitElement).LocalName.ToLower(CultureInfo.InvariantCulture) == "rpr")
                {
                    if (lastrPrIndex < 0)
                    {
                        skip = true;
                        lastrPrIndex = i;
                    }
                    else
                    {
                        // The later rpr has the higher index, so it is removed first and index i
                        // stays valid. Going backwards, the next step at i - 1 is not affected.
                        if (skip)
                        {
                            objectList.RemoveAt(lastrPrIndex);
                            objectList.RemoveAt(i);
                        }
                        skip = false;
                        lastrPrIndex = -1;
                    }
                }

            }



        }


        /// <summary>
        /// Walks the fldChar begin/end pairs and replaces each field whose joined instruction text
        /// starts with MACROBUTTON, in any case, with one btn element. The text between the first
        /// and last quote becomes the dt attribute, with \" unescaped. The last word left outside
        /// the quotes becomes the name attribute. Example: MACROBUTTON DoIt "Click here" gives dt
        /// Click here and name DoIt.
        /// </summary>
        private void ProcessMacroButtonsAtImport(List<ITransUnitObject> list)
        {
            InstrTextHelper ihelper = new InstrTextHelper();
            int firstBeginIdx = ihelper.FindFirstFldChar(list, 0, "begin");
            int firstEndIdx = ihelper.FindFirstFldChar(list, 0, "end");
            while (firstBeginIdx >= 0 || firstEndIdx >= 0)
            {
                int possibleNestedFirstBegin = ihelper.FindFirstFldChar(list, firstBeginIdx + 1, "begin");
                // When another begin lies inside the current field, the end is moved to just
                // before it. The outer range then stops before the nested field, and the
                // field-code check below decides whether it is treated as a macro button.
                if (possibleNestedFirstBegin < firstEndIdx && possibleNestedFirstBegin > firstBeginIdx)
                {
                    // there is a nested field, let's process that first, we can't honestly deal with MACROBUTTON fields with nested fields in their code
                    firstEndIdx = possibleNestedFirstBegin - 1;
                }

                if (firstBeginIdx >= 0 && firstBeginIdx <= firstEndIdx)
                {
                    int instrStart = ihelper.FindNextInstrText(list, firstBeginIdx + 1, uninterestingTagnames);
                    string wholeThing = ihelper.JoinInstructionTexts(list, firstBeginIdx, firstEndIdx);
                    // The first instrText after the begin must lie strictly inside the range, and
                    // the trimmed joined text must start with MACROBUTTON.
                    if (instrStart > firstBeginIdx && instrStart < firstEndIdx && wholeThing.Trim().Length >= "MACROBUTTON".Length
                        && wholeThing.Trim().ToUpperInvariant().IndexOf("MACROBUTTON") == 0)
                    {
                        //macrobutton stuff
                        int lastQuot = wholeThing.LastIndexOf('\"');
                        int firstQuot = wholeThing.IndexOf('\"');

                        // When the text has fewer than two distinct quote marks,
                        // ExamineFaultyButtonText returns a version with quotes added and sets
                        // both quote indexes to match it.
                        if (lastQuot < 0 || firstQuot < 0 || lastQuot <= firstQuot)
                        {
                            wholeThing = ExamineFaultyButtonText(wholeThing, ref firstQuot, ref lastQuot);
                        }

                        string placeholder = wholeThing.Substring(firstQuot + 1, lastQuot - firstQuot - 1);
                        placeholder = placeholder.Replace("\\\"", "\"");
                        // Cutting out the quoted part leaves "MACROBUTTON name". After trimming,
                        // the last space or tab separates the name; with no separator the name is
                        // empty.
                        wholeThing = wholeThing.Remove(firstQuot, lastQuot - firstQuot + 1);
                        wholeThing = wholeThing.Trim();
                        int lastSpace = wholeThing.LastIndexOfAny(new char[] {' ', '\t'});
                        string buttonTitle;
                        if (lastSpace < 0)
                        {
                            buttonTitle = "";
                        }
                        else
                        {
                            buttonTitle = wholeThing.Substring(lastSpace + 1);
                        }

                        //now that the rentaZo button placeholder and title has been formed, we can start to throw away the superfluous field part
                        MacroButtonImportHelper mbih = new MacroButtonImportHelper(list, firstBeginIdx, firstEndIdx);
                        // Example: begin 5 and end 9 remove entries 5 to 9. firstBeginIdx becomes
                        // 4 and firstEndIdx becomes 5, the btn is inserted at 5, and the next
                        // search starts at 6, after the button.
                        list.RemoveRange(firstBeginIdx, firstEndIdx - firstBeginIdx + 1);
                        firstBeginIdx--;
                        firstEndIdx = firstBeginIdx + 1;
                        TransUnitElement newButtonElement = new TransUnitElement("btn", null, true, false, true, null);
                        newButtonElement.AddAttribute(new TransUnitAttribute("dt", null, placeholder));
                        newButtonElement.AddAttribute(new TransUnitAttribute("name", null, buttonTitle));
                        list.Insert(firstEndIdx, newButtonElement);
                        mbih.CorrectOverlappingRprTags(list, firstEndIdx);
                    }
                    firstBeginIdx = ihelper.FindFirstFldChar(list, firstEndIdx + 1, "begin");
                    // The search starts after the current end, so any begin found is past it. Only
                    // the not-found value -1 takes the else branch, and that ends the loop.
                    if (firstBeginIdx >= firstEndIdx)
                    {
                        firstEndIdx = ihelper.FindFirstFldChar(list, firstBeginIdx + 1, "end");
                    }
                    else
                    {
                        firstEndIdx = -1;
                    }
                }
                else if (firstBeginIdx >= 0 && firstEndIdx >= 0 && firstBeginIdx > firstEndIdx)
                {
                    firstEndIdx = ihelper.FindFirstFldChar(list, firstBeginIdx + 1, "end");
                }
                else if (firstEndIdx < 0 || firstBeginIdx < 0)
                {
                    break;
                }
                else
                {
                    // Every mix of found and missing indexes is handled by the branches above, so
                    // execution does not reach this line.
                    throw new Exception("This code should be unreachable.");
                }
            }
        }

        /// <summary>
        /// Rebuilds MACROBUTTON text that lacks a usable quoted part. After trimming, it skips the
        /// first word (MACROBUTTON) and the second word (the macro name). If the text ends before a
        /// third word, ' ""' is appended and the quote indexes point at those two marks. Otherwise
        /// a quote is inserted before the third word and another is appended. Example: "MACROBUTTON
        /// Go Click here" (length 25) gets firstQuotIdx 15, and after both inserts lastQuotIdx is
        /// 26.
        /// </summary>
        private string ExamineFaultyButtonText(string fullFieldText, ref int firstQuotIdx, ref int lastQuotIdx)
        {
            fullFieldText = fullFieldText.Trim();
            //cut off MACROBUTTON
            int i = 0;
            for (; i <= fullFieldText.Length; i++)
            {
                if (i == fullFieldText.Length || Char.IsWhiteSpace(fullFieldText[i]))
                {
                    break;
                }
            }
            if (i == fullFieldText.Length)
            {
                //field contains only MACROBUTTON - Strange!
                firstQuotIdx = fullFieldText.Length + 1;
                lastQuotIdx = fullFieldText.Length + 2;
                return fullFieldText + " \"\"";
            }
            string currentSubs = fullFieldText.Substring(i).Trim();
            // The text was trimmed at both ends, so the trimmed remainder ends where the full text
            // ends. Its start in the full text is therefore the length difference.
            i = fullFieldText.Length - currentSubs.Length;
            for (; i <= fullFieldText.Length; i++)
            {
                if (i == fullFieldText.Length || Char.IsWhiteSpace(fullFieldText[i]))
                {
                    break;
                }
            }
            if (i == fullFieldText.Length)
            {
                //field contains only MACROBUTTON and the macro name
                firstQuotIdx = fullFieldText.Length + 1;
                lastQuotIdx = fullFieldText.Length + 2;
                return fullFieldText + " \"\"";
            }
            currentSubs = fullFieldText.Substring(i).Trim();
            firstQuotIdx = fullFieldText.Length - currentSubs.Length;
            fullFieldText = fullFieldText.Insert(firstQuotIdx, "\"");
            fullFieldText = fullFieldText + "\"";
            lastQuotIdx = fullFieldText.Length - 1;
            return fullFieldText;
        }
    }
    #endregion   
}
