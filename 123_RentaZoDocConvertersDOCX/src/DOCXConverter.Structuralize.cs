/*
 * Marks tags in a segment's token list as structural, so that formatting, bookmarks and whitespace
 * wrapping the whole text are set apart from the content around them. StructuralizeContent drives
 * the work. A list with only whitespace has almost every tag renamed at once. Otherwise
 * HandleAllmightyFonts handles one rpr pair spanning the whole text, edge bookmarks are
 * structuralized and then partly reverted, edge rpr pairs around whitespace are renamed, and
 * StructuralizeWS splits off leading and trailing whitespace with its own rpr tags. Every step
 * edits the same list in place, so an index found by one step is only valid until the next insert
 * or removal. Later passes match both plain and "struct-" prefixed names.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.DOCX
{
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
    {
        /// <summary>
        /// Works in place on the list and returns nothing. The order of steps matters:
        /// HandleAllmightyFonts may remove inner rpr tags, bookmark handling relies on borders
        /// computed after that, and StructuralizeWS runs last because it inserts elements and
        /// shifts indices.
        /// </summary>
        private void StructuralizeContent(List<ITransUnitObject> list)
        {
            bool onlyWhitespace = true;
            bool hasMoveTags = false;
            // The scan stops at the first text with non-whitespace content, so move tags after it
            // are never seen. That is harmless, because hasMoveTags is only read when no such text
            // exists.
            foreach (ITransUnitObject item in list)
            {
                if (item is TransUnitText && !string.IsNullOrEmpty((item as TransUnitText).Value.Trim()))
                {
                    onlyWhitespace = false;
                    break;
                }

                if (item is TransUnitElement)
                {
                    TransUnitElement moveElement = item as TransUnitElement;
                    if (moveElement.Name == "mmq-moveFrom" || moveElement.Name == "mmq-moveTo")
                    {
                        hasMoveTags = true;
                    }
                }
            }

            // A segment with no real text and no move markers has nothing to translate. Its tags,
            // except comments, become structural in one pass and the rest of the method is
            // skipped.
            if (onlyWhitespace && !hasMoveTags)
            {
                foreach (ITransUnitObject item in list)
                {
                    if (item is TransUnitElement)
                    {
                        TransUnitElement tagElement = item as TransUnitElement;
                        // mq:ch and mq:nt get fixed replacement names rather than going through
                        // ChangeNameToStructural.
                        if (tagElement.Name == "mq:ch")
                        {
                            tagElement.RenameTag("struct-mq-ch");
                            continue;
                        }

                        if (tagElement.Name == "mq:nt")
                        {
                            tagElement.RenameTag("struct-mq-nt");
                            continue;
                        }

                        // Comment tags keep their name even in an all-whitespace segment.
                        if (tagElement.Name == "cmt")
                        {
                            continue;
                        }
                        (item as TransUnitElement).ChangeNameToStructural();
                    }
                }

                return;
            }

            // With fewer than two items there is no separate first and last edge to examine.
            if (list.Count < 2)
            {
                return;
            }

            // Without rpr and rPr in this copy, HandleAllmightyFonts would step over the very
            // run-property tags it looks for at the two edges. List.Remove drops only the first
            // occurrence of each name.
            List<string> formattingNames = new List<string>(FormattingElements);
            formattingNames.Remove("rpr");
            formattingNames.Remove("rPr");
            HandleAllmightyFonts(list, formattingNames);
            int firstIdx = 0;
            int lastIdx = list.Count - 1;
            formattingNames.Clear();
            // A fresh list is built with every formatting name plus a "struct-" copy, so tags that
            // HandleAllmightyFonts has just structuralized are still treated as edge formatting.
            formattingNames = new List<string>(FormattingElements);
            foreach (string name in FormattingElements)
            {
                formattingNames.Add("struct-" + name);
            }

            // firstIdx and lastIdx end at the innermost items that are not formatting, bookmark or
            // excl-ext tags, or where the two indices meet.
            FindStartAndEndSequenceBorders(list, formattingNames, ref firstIdx, ref lastIdx);
            List<string> pairedBookmarkIds = new List<string>();
            List<string> simpleBookmarkIds = new List<string>();
            // Walks the leading edge up to and including firstIdx and stops at the first text
            // object. Each bmk found there is structuralized, and its id is filed by its
            // reordering tag type.
            for (int i = 0; i <= firstIdx; i++)
            {
                if (!(list[i] is TransUnitElement))
                {
                    break;
                }

                TransUnitElement bookmark = list[i] as TransUnitElement;
                if (bookmark.Name == "bmk")
                {
                    bookmark.ChangeNameToStructural();
                    ExITagType tagType = GetReorderingTagtype(bookmark);
                    if (tagType == ExITagType.OpenClose)
                    {
                        simpleBookmarkIds.Add(bookmark.GetAttributeValue("id"));
                    }
                    else
                    {
                        pairedBookmarkIds.Add(bookmark.GetAttributeValue("id"));
                    }
                }
            }

            // This is the mirror of the leading loop, walking from the end down to and including
            // lastIdx.
            for (int i = list.Count - 1; i >= lastIdx; i--)
            {
                if (!(list[i] is TransUnitElement))
                {
                    break;
                }

                TransUnitElement bookmark = list[i] as TransUnitElement;
                if (bookmark.Name == "bmk")
                {
                    bookmark.ChangeNameToStructural();
                    ExITagType tagType = GetReorderingTagtype(bookmark);
                    if (tagType == ExITagType.OpenClose)
                    {
                        simpleBookmarkIds.Add(bookmark.GetAttributeValue("id"));
                    }
                    else
                    {
                        pairedBookmarkIds.Add(bookmark.GetAttributeValue("id"));
                    }
                }
            }

            // Collects the ids of bookmarks still named "bmk", meaning those inside the content
            // that the edge loops did not structuralize.
            List<string> remainingPairedIds = new List<string>();
            List<string> remainingSimpleIds = new List<string>();
            foreach (ITransUnitObject item in list)
            {
                if (item is TransUnitElement)
                {
                    TransUnitElement bookmark = item as TransUnitElement;
                    if (!(bookmark.Name != "bmk"))
                    {
                        ExITagType tagType = GetReorderingTagtype(bookmark);
                        if (tagType == ExITagType.OpenClose)
                        {
                            remainingSimpleIds.Add(bookmark.GetAttributeValue("id"));
                        }
                        else
                        {
                            remainingPairedIds.Add(bookmark.GetAttributeValue("id"));
                        }
                    }
                }
            }

            // Edge ids are kept only when a remaining inner bookmark has the same id and the other
            // tag type. For example, edge OpenClose ids {3, 5} with remaining PairedTag ids {5}
            // leave {5}. If no inner bookmarks remain, this block is skipped and every edge
            // bookmark stays structural.
            if (remainingPairedIds.Count + remainingSimpleIds.Count > 0)
            {
                for (int i = simpleBookmarkIds.Count - 1; i >= 0; i--)
                {
                    bool found = false;
                    foreach (string id in remainingPairedIds)
                    {
                        if (id == simpleBookmarkIds[i])
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        simpleBookmarkIds.RemoveAt(i);
                    }
                }

                for (int i = pairedBookmarkIds.Count - 1; i >= 0; i--)
                {
                    bool found = false;
                    foreach (string id in remainingSimpleIds)
                    {
                        if (id == pairedBookmarkIds[i])
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        pairedBookmarkIds.RemoveAt(i);
                    }
                }

                // Reverts every struct-bmk of OpenClose type whose id survived the filter. This
                // includes any struct-bmk in the list, not only those renamed in this call.
                if (simpleBookmarkIds.Count > 0)
                {
                    foreach (ITransUnitObject item in list)
                    {
                        if (item is TransUnitElement)
                        {
                            TransUnitElement bookmark = item as TransUnitElement;
                            if (!(bookmark.Name != "struct-bmk"))
                            {
                                ExITagType tagType = GetReorderingTagtype(bookmark);
                                string attributeValue = bookmark.GetAttributeValue("id");
                                if (tagType == ExITagType.OpenClose && simpleBookmarkIds.Contains(attributeValue))
                                {
                                    bookmark.RevertNameFromStructural();
                                }
                            }
                        }
                    }
                }

                // Does the same for PairedTag bookmarks, using the filtered paired id list.
                if (pairedBookmarkIds.Count > 0)
                {
                    foreach (ITransUnitObject item in list)
                    {
                        if (item is TransUnitElement)
                        {
                            TransUnitElement bookmark = item as TransUnitElement;
                            if (!(bookmark.Name != "struct-bmk"))
                            {
                                ExITagType tagType = GetReorderingTagtype(bookmark);
                                string attributeValue = bookmark.GetAttributeValue("id");
                                if (tagType == ExITagType.PairedTag && pairedBookmarkIds.Contains(attributeValue))
                                {
                                    bookmark.RevertNameFromStructural();
                                }
                            }
                        }
                    }
                }
            }

            // Appends a "struct-" prefixed copy of every entry present before the loop. The index
            // starts at the original count and runs downward, so appended entries are never
            // visited.
            for (int i = formattingNames.Count - 1; i >= 0; i--)
            {
                formattingNames.Add("struct-" + formattingNames[i]);
            }

            // Skips leading whitespace text, formatting tags and bookmarks. At the first
            // substantive item, the loop continues only if that item opens an rpr whose matching
            // close follows with nothing but whitespace or formatting in between. Both tags are
            // then structuralized and the scan resumes after the close. Any other item ends the
            // pass.
            firstIdx = 0;
            while (firstIdx < list.Count)
            {
                if ((!(list[firstIdx] is TransUnitText) || !((list[firstIdx] as TransUnitText).Value.Trim() == "")) && (!(list[firstIdx] is TransUnitElement) || !formattingNames.Contains((list[firstIdx] as TransUnitElement).Name) && !((list[firstIdx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "bmk") && !((list[firstIdx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "struct-bmk")))
                {
                    TransUnitElement openRpr = list[firstIdx] as TransUnitElement;
                    if (openRpr != null && openRpr.Name == "rpr")
                    {
                        int closeIdx;
                        // The loop body is empty; the condition alone advances closeIdx past
                        // whitespace-only text and formatting-named elements to the next
                        // substantive item. Bookmarks are not skipped here.
                        for (closeIdx = firstIdx + 1; closeIdx < list.Count && !((!(list[closeIdx] is TransUnitText) || !((list[closeIdx] as TransUnitText).Value.Trim() == "")) && (!(list[closeIdx] is TransUnitElement) || !formattingNames.Contains((list[closeIdx] as TransUnitElement).Name))); closeIdx++)
                        {
                        }

                        // Only whitespace and formatting remain after the rpr, so there is no
                        // closing partner to pair it with.
                        if (closeIdx >= list.Count)
                        {
                            break;
                        }

                        TransUnitElement closeRpr = list[closeIdx] as TransUnitElement;
                        // The pair counts only if the first item opens and the second closes. Two
                        // opening rpr tags in a row end the pass.
                        if (closeRpr != null && closeRpr.Name == "rpr" && !openRpr.IsClose && closeRpr.IsClose)
                        {
                            openRpr.ChangeNameToStructural();
                            closeRpr.ChangeNameToStructural();
                            firstIdx = closeIdx + 1;
                            continue;
                        }
                    }

                    break;
                }

                firstIdx++;
            }

            // Mirror of the leading pass. It walks backward from the end, pairs a closing rpr with
            // the opening rpr before it, and resumes just before the opener.
            lastIdx = list.Count - 1;
            while (lastIdx >= 0)
            {
                if ((!(list[lastIdx] is TransUnitText) || !((list[lastIdx] as TransUnitText).Value.Trim() == "")) && (!(list[lastIdx] is TransUnitElement) || !formattingNames.Contains((list[lastIdx] as TransUnitElement).Name) && !((list[lastIdx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "bmk") && !((list[lastIdx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "struct-bmk")))
                {
                    TransUnitElement lastRpr = list[lastIdx] as TransUnitElement;
                    if (lastRpr != null && lastRpr.Name == "rpr")
                    {
                        int prevIdx;
                        for (prevIdx = lastIdx - 1; prevIdx >= 0 && !((!(list[prevIdx] is TransUnitText) || !((list[prevIdx] as TransUnitText).Value.Trim() == "")) && (!(list[prevIdx] is TransUnitElement) || !formattingNames.Contains((list[prevIdx] as TransUnitElement).Name))); prevIdx--)
                        {
                        }

                        if (prevIdx < 0)
                        {
                            break;
                        }

                        TransUnitElement prevRpr = list[prevIdx] as TransUnitElement;
                        if (prevRpr != null && prevRpr.Name == "rpr" && lastRpr.IsClose && !prevRpr.IsClose)
                        {
                            lastRpr.ChangeNameToStructural();
                            prevRpr.ChangeNameToStructural();
                            lastIdx = prevIdx - 1;
                            continue;
                        }
                    }

                    break;
                }

                lastIdx--;
            }

            // Runs last because it inserts new elements, which invalidates every index computed
            // above.
            StructuralizeWS(list);
        }

        /// <summary>
        /// Removes every element whose text form is an opening or closing rPr or rpr tag. Text
        /// objects are never removed.
        /// </summary>
        private void DropLocalFormatting(List<ITransUnitObject> list)
        {
            string[] names = new string[2] { "rPr", "rpr" };
            // The built pattern is "<\/?((rPr)|(rpr))(>|\s)". The name must be followed by '>' or
            // whitespace, so a longer name such as rPrChange does not match.
            string pattern = "<\\/?(";
            foreach (string name in names)
            {
                pattern = pattern + "(" + name + ")";
                if (name != names.Last())
                {
                    pattern += "|";
                }
            }

            pattern += ")(>|\\s)";
            Regex regex = new Regex(pattern);
            List<ITransUnitObject> toRemove = new List<ITransUnitObject>();
            foreach (ITransUnitObject item in list)
            {
                // A failed Match has an empty Captures collection, so a count above zero means the
                // pattern was found.
                if (item is TransUnitElement && regex.Match(item.ToString()).Captures.Count > 0)
                {
                    toRemove.Add(item);
                }
            }

            // Removal happens in a second pass because changing a List during its own foreach
            // throws.
            foreach (ITransUnitObject item in toRemove)
            {
                list.Remove(item);
            }
        }

        /// <summary>
        /// Moves the two ref indices toward each other past formatting, bmk and excl-ext elements,
        /// always trying the end first. The bmk and excl-ext checks ignore case; the formatting
        /// list lookup does not. Text, including whitespace-only text, stops the movement at that
        /// edge.
        /// </summary>
        private void FindStartAndEndSequenceBorders(List<ITransUnitObject> list, List<string> formatingEs, ref int firstidx, ref int lastidx)
        {
            while (firstidx < lastidx)
            {
                if (list[lastidx] is TransUnitElement && (formatingEs.Contains((list[lastidx] as TransUnitElement).Name) || (list[lastidx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "bmk" || (list[lastidx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "excl-ext"))
                {
                    lastidx = lastidx - 1;
                    continue;
                }

                if (list[firstidx] is TransUnitElement && (formatingEs.Contains((list[firstidx] as TransUnitElement).Name) || (list[firstidx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "bmk" || (list[firstidx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "excl-ext"))
                {
                    firstidx = firstidx + 1;
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// Finds one opening rpr at the start and a matching close at the end, after skipping edge
        /// formatting. If together they cover all the text, both are structuralized and inner rpr
        /// tags with the same id are deleted. The loop body runs this check at most once. Every
        /// failed condition ends it without changing the list.
        /// </summary>
        private void HandleAllmightyFonts(List<ITransUnitObject> list, List<string> formatingEs)
        {
            int firstIdx = 0;
            int lastIdx = list.Count - 1;
            while (firstIdx < lastIdx)
            {
                if (ElementIsFormatingTag(list, formatingEs, lastIdx))
                {
                    lastIdx--;
                    continue;
                }

                if (ElementIsFormatingTag(list, formatingEs, firstIdx))
                {
                    firstIdx++;
                    continue;
                }

                TransUnitElement elementAtFirstIdx = list[firstIdx] as TransUnitElement;
                TransUnitElement elementAtLastIdx = list[lastIdx] as TransUnitElement;
                // Both edges must be elements with the same name containing "rpr", and the first
                // must be an opening, non-empty tag.
                if (!CheckElementsAtFirstAndLastIndex(list, elementAtFirstIdx, elementAtLastIdx))
                {
                    break;
                }

                // If text lies between an inner close and reopen of rpr tags, the edge pair does
                // not format the whole segment, so nothing is changed.
                if (IsTextOutsideAllmightyRprsFound(list, formatingEs, firstIdx, lastIdx))
                {
                    break;
                }

                // The last element qualifies if it is a closing tag, or an empty tag with a
                // transform attribute of PairedTag type, as StructuralizeWS creates.
                if (!elementAtLastIdx.IsClose && (!elementAtLastIdx.IsEmpty || !elementAtLastIdx.HasAttribute("transform", treatLocal: true) || elementAtLastIdx.GetTransformType() != ExITagType.PairedTag))
                {
                    break;
                }

                // Missing ids throw rather than silently leaving the run unpaired.
                if (!elementAtLastIdx.HasAttribute("id", treatLocal: true) || !elementAtFirstIdx.HasAttribute("id", treatLocal: true))
                {
                    throw new Exception("Rprs should have an id attribute");
                }

                if (elementAtLastIdx.GetAttributeValue("id") != elementAtFirstIdx.GetAttributeValue("id"))
                {
                    break;
                }

                // The bounds move inward past the renamed pair. Because the first element's id was
                // checked above, rprId is always set here.
                elementAtFirstIdx.ChangeNameToStructural();
                elementAtLastIdx.ChangeNameToStructural();
                firstIdx++;
                lastIdx--;
                string rprId = null;
                if (elementAtFirstIdx.HasAttribute("id", treatLocal: true))
                {
                    rprId = elementAtFirstIdx.GetAttributeValue("id");
                }

                // Removing inside the loop shrinks both the range and the list, so lastIdx and i
                // are decremented to keep the next item from being skipped.
                for (int i = firstIdx; i <= lastIdx; i++)
                {
                    if (list[i] is TransUnitElement element && element.Name == "rpr" && element.HasAttribute("id", treatLocal: true) && element.GetAttributeValue("id") == rprId)
                    {
                        list.RemoveAt(i);
                        lastIdx--;
                        i--;
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Text objects never count as formatting. Elements count if their exact name is in the
        /// list, or if their name is bmk or excl-ext in any letter case.
        /// </summary>
        private bool ElementIsFormatingTag(List<ITransUnitObject> list, List<string> formatingEs, int elementAtIdx)
        {
            if (!(list[elementAtIdx] is TransUnitElement))
            {
                return false;
            }

            if (formatingEs.Contains((list[elementAtIdx] as TransUnitElement).Name))
            {
                return true;
            }

            if ((list[elementAtIdx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "bmk")
            {
                return true;
            }

            if ((list[elementAtIdx] as TransUnitElement).Name.ToLower(CultureInfo.InvariantCulture) == "excl-ext")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the first tag's empty and close flags are tested. The last tag's flags are checked
        /// by the caller. The name test is a substring match, so any name containing "rpr" passes.
        /// </summary>
        private bool CheckElementsAtFirstAndLastIndex(List<ITransUnitObject> list, TransUnitElement first, TransUnitElement last)
        {
            if (first == null || last == null)
            {
                return false;
            }

            if (first.Name != last.Name)
            {
                return false;
            }

            if (!first.Name.Contains("rpr"))
            {
                return false;
            }

            if (first.IsEmpty || first.IsClose)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks from firstIdx+1 through lastIdx, flipping a flag at each non-empty rpr-named
        /// element. Text met while the flag is set counts as outside. For example, rpr#1 open, "A",
        /// rpr#1 close, "B", rpr#1 open, "C", rpr#1 close: "A" is seen with the flag unset, the
        /// close sets it, and "B" returns true. Any TransUnitText counts here, including
        /// whitespace.
        /// </summary>
        private bool IsTextOutsideAllmightyRprsFound(List<ITransUnitObject> list, List<string> formatingEs, int firstIdx, int lastIdx)
        {
            bool outsideRpr = false;
            while (firstIdx < lastIdx)
            {
                firstIdx++;
                if (outsideRpr && list[firstIdx] is TransUnitText)
                {
                    return true;
                }

                if (!ElementIsFormatingTag(list, formatingEs, firstIdx) && list[firstIdx] is TransUnitElement element && element.Name.Contains("rpr") && !element.IsEmpty)
                {
                    outsideRpr = !outsideRpr;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the start, then the end. At the start, leading whitespace of the first text
        /// inside an opening rpr is left in a structural rpr section, and the text itself gets a
        /// plain copy of the rpr. For example, rpr#4, "  Hello" becomes struct rpr#4, "  ", struct
        /// closing rpr#4, rpr#4, "Hello". The end is handled the same way with trailing whitespace.
        /// </summary>
        private void StructuralizeWS(List<ITransUnitObject> list)
        {
            int firstIdx = FindFirstNonFormatingObject(list, 0, true);
            // An index of 0 or at or beyond the list end is rejected. The start step needs at
            // least one item before the rpr.
            if (firstIdx > 0 && firstIdx < list.Count)
            {
                TransUnitElement openRpr = list[firstIdx] as TransUnitElement;
                // Only a plain opening rpr marked as a simple token is split. Closing or empty
                // tags leave the start unchanged.
                if (openRpr != null && openRpr.Name == "rpr" && !openRpr.IsClose && !openRpr.IsEmpty && openRpr.IsSimpleToken)
                {
                    int firstTextIdx = FindFirstNonFormatingObject(list, firstIdx + 1, true);
                    if (firstTextIdx > 0 && firstTextIdx < list.Count && list[firstTextIdx] is TransUnitText)
                    {
                        TransUnitText startText = list[firstTextIdx] as TransUnitText;
                        // SeparateStartingWs returns the split-off whitespace, or null when there
                        // is none, and hands back the remaining text through the out parameter.
                        TransUnitText startingWs = startText.SeparateStartingWs(out startText);
                        if (startingWs != null)
                        {
                            // Each insert goes to the same index and pushes the earlier one right.
                            // The final order is whitespace, emptyRpr, rpr clone, remaining text.
                            list.Insert(firstTextIdx + 1, startText);
                            // The clone is taken before openRpr is renamed, so the reopening copy
                            // keeps the plain rpr name.
                            list.Insert(firstTextIdx + 1, openRpr.Clone());
                            TransUnitElement emptyRpr = new TransUnitElement("rpr", null, true, false, true, null);
                            emptyRpr.AddAttribute(new TransUnitAttribute("id", null, openRpr.GetAttributeValue("id")));
                            emptyRpr.AddTransformAttribute(ExITagType.PairedTag);
                            list.Insert(firstTextIdx + 1, emptyRpr);
                            list[firstTextIdx] = startingWs;
                            emptyRpr.ChangeNameToStructural();
                            openRpr.ChangeNameToStructural();
                        }
                    }
                }
            }

            // The end step searches backward from the last item and applies the same bounds check
            // as the start step.
            int lastIdx = FindFirstNonFormatingObject(list, list.Count - 1, increasing: false);
            if (lastIdx <= 0 || lastIdx >= list.Count)
            {
                return;
            }

            TransUnitElement closeRpr = list[lastIdx] as TransUnitElement;
            // Only a non-empty, simple-token closing rpr at the end is considered.
            if (closeRpr == null || closeRpr.Name != "rpr" || !closeRpr.IsClose || closeRpr.IsEmpty || !closeRpr.IsSimpleToken)
            {
                return;
            }

            int lastTextIdx = FindFirstNonFormatingObject(list, lastIdx - 1, increasing: false);
            if (lastTextIdx <= 0 || lastTextIdx >= list.Count || !(list[lastTextIdx] is TransUnitText))
            {
                return;
            }

            TransUnitText endText = list[lastTextIdx] as TransUnitText;
            // Like SeparateStartingWs, SeparateEndingWs returns null when the text has no trailing
            // whitespace, and then the list is left as it is.
            TransUnitText endingWs = endText.SeparateEndingWs(out endText);
            if (endingWs != null)
            {
                // After the three inserts the order is text, close clone, reopenRpr, whitespace,
                // original close. For example, rpr#2, "Bye  ", /rpr#2 becomes "Bye", /rpr#2,
                // struct rpr#2, "  ", struct /rpr#2.
                list.Insert(lastTextIdx + 1, endingWs);
                TransUnitElement reopenRpr = new TransUnitElement("rpr", null, false, false, true, null);
                reopenRpr.AddAttribute(new TransUnitAttribute("id", null, closeRpr.GetAttributeValue("id")));
                list.Insert(lastTextIdx + 1, reopenRpr);
                list.Insert(lastTextIdx + 1, closeRpr.Clone());
                list[lastTextIdx] = endText;
                bool bold = false;
                bool italic = false;
                bool rtl = false;
                bool underline = false;
                bool subscript = false;
                bool superscript = false;
                // The formatting in effect at the text is gathered so it can be reopened, as
                // structural tags, at lastTextIdx+2, between the close clone and reopenRpr.
                FindCurrentlyValidFormattings(list, lastTextIdx, ref bold, ref italic, ref rtl, ref underline, ref subscript, ref superscript);
                InsertStructuralizedStartFormattingElements(list, ref bold, ref italic, ref rtl, ref underline, ref subscript, ref superscript, lastTextIdx + 2);
                // If no real text remains between the close clone and its opening rpr, both are
                // dropped.
                DeleteCurrentAndPreviousRprWhenEmpty(list, lastTextIdx + 1);
                // IndexOf is used because the inserts above shifted closeRpr away from its earlier
                // index. Structural close tags for the reopened formatting go in front of it.
                InsertStructuralizedCloseFormattingElements(list, list.IndexOf(closeRpr));
                closeRpr.ChangeNameToStructural();
                reopenRpr.ChangeNameToStructural();
            }
        }

        /// <summary>
        /// Starting at a closing rpr, walks backward and deletes text with no content. If it
        /// reaches an opening simple-token rpr with only formatting elements in between, both rpr
        /// tags are removed. A text with content, or any element whose local name is not
        /// formatting, stops the walk.
        /// </summary>
        private void DeleteCurrentAndPreviousRprWhenEmpty(List<ITransUnitObject> list, int closeRprIdx)
        {
            if (closeRprIdx >= list.Count || closeRprIdx < 1)
            {
                return;
            }

            TransUnitElement closeRpr = list[closeRprIdx] as TransUnitElement;
            if (closeRpr == null || closeRpr.Name != "rpr" || !closeRpr.IsClose || closeRpr.IsEmpty || !closeRpr.IsSimpleToken)
            {
                return;
            }

            for (int i = closeRprIdx - 1; i >= 0; i--)
            {
                if (list[i] is TransUnitText)
                {
                    TransUnitText text = list[i] as TransUnitText;
                    if (text.ContainsText)
                    {
                        break;
                    }

                    list.RemoveAt(i);
                    closeRprIdx--;
                }

                if (list[i] is TransUnitElement)
                {
                    TransUnitElement element = list[i] as TransUnitElement;
                    if (!FormattingElements.Contains(element.LocalName))
                    {
                        break;
                    }

                    // The close is removed first because its index is higher. Removing it does not
                    // shift position i, so the second RemoveAt still hits the opener.
                    if (element.Name == "rpr" && !element.IsClose && !element.IsEmpty && element.IsSimpleToken)
                    {
                        list.RemoveAt(closeRprIdx);
                        list.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Walks backward from idx. For each kind of formatting, the nearest preceding element
        /// decides the value and older ones are ignored through the found flags. Kinds with no
        /// element keep the value passed in. For example, bold open, then bold close, then text:
        /// the close is met first, so bold ends up false.
        /// </summary>
        private void FindCurrentlyValidFormattings(List<ITransUnitObject> list, int idx, ref bool bold, ref bool italic, ref bool rtl, ref bool underline, ref bool subscript, ref bool superscript)
        {
            bool boldFound = false;
            bool italicFound = false;
            bool rtlFound = false;
            bool underlineFound = false;
            bool subscriptFound = false;
            bool superscriptFound = false;
            for (int i = idx; i >= 0; i--)
            {
                if (!(list[i] is TransUnitElement element))
                {
                    continue;
                }

                // Elements are matched by local name, so prefixed and unprefixed forms are treated
                // alike. u and underline-sng share a single underline state.
                switch (element.LocalName)
                {
                    case "b":
                        if (!boldFound)
                        {
                            GetFormatingFromElement(element, ref bold);
                        }

                        boldFound = true;
                        break;
                    case "i":
                        if (!italicFound)
                        {
                            GetFormatingFromElement(element, ref italic);
                        }

                        italicFound = true;
                        break;
                    case "u":
                        if (!underlineFound)
                        {
                            GetFormatingFromElement(element, ref underline);
                        }

                        underlineFound = true;
                        break;
                    case "underline-sng":
                        if (!underlineFound)
                        {
                            GetFormatingFromElement(element, ref underline);
                        }

                        underlineFound = true;
                        break;
                    case "rtl-on":
                        if (!rtlFound)
                        {
                            rtl = true;
                        }

                        rtlFound = true;
                        break;
                    case "rtl-off":
                        if (!rtlFound)
                        {
                            rtl = false;
                        }

                        rtlFound = true;
                        break;
                    case "vertAlign":
                    {
                        // A plain vertAlign sets both subscript and superscript. The dummy ref
                        // lets each flag be updated alone when the other was already decided by a
                        // nearer element. Both flags count as found even when the element has no
                        // val.
                        bool ignored = false;
                        if (!subscriptFound)
                        {
                            GetFormattingFromVertAlignElement(element, ref subscript, ref ignored);
                        }

                        if (!superscriptFound)
                        {
                            GetFormattingFromVertAlignElement(element, ref ignored, ref superscript);
                        }

                        subscriptFound = true;
                        superscriptFound = true;
                        break;
                    }
                    case "vertAlign-sub":
                        if (!subscriptFound)
                        {
                            GetFormatingFromElement(element, ref subscript);
                        }

                        subscriptFound = true;
                        break;
                    case "vertAlign-super":
                        if (!superscriptFound)
                        {
                            GetFormatingFromElement(element, ref superscript);
                        }

                        superscriptFound = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Only a transform of "close" or "open" changes the flag. Elements without a transform, or
        /// with another value, leave it as it was.
        /// </summary>
        private void GetFormatingFromElement(TransUnitElement element, ref bool formating)
        {
            if (element.HasAttribute("transform", treatLocal: false))
            {
                if (element.GetAttributeValue("transform", true) == "close")
                {
                    formating = false;
                }

                if (element.GetAttributeValue("transform", true) == "open")
                {
                    formating = true;
                }
            }
        }

        /// <summary>
        /// Subscript and superscript are set together, so at most one can become true. Without a
        /// val attribute neither is touched.
        /// </summary>
        private void GetFormattingFromVertAlignElement(TransUnitElement vertAlignElement, ref bool subscript, ref bool superscript)
        {
            if (vertAlignElement.HasAttribute("val", treatLocal: false))
            {
                VerticalAlignmentType alignment = GetST_VerticalAlignValue(vertAlignElement.GetAttributeValue("val", true));
                subscript = ((alignment == VerticalAlignmentType.Subscript) ? true : false);
                superscript = ((alignment == VerticalAlignmentType.Superscript) ? true : false);
            }
        }

        private void InsertStructuralizedCloseFormattingElements(List<ITransUnitObject> list, int startIdx)
        {
            // The count of inserted tags tells StructuralizeElements how many positions to rename
            // starting at startIdx.
            int length = InsertCloseFormatingTags(list, startIdx);
            StructuralizeElements(list, startIdx, length);
        }

        private void InsertStructuralizedStartFormattingElements(List<ITransUnitObject> list, ref bool bold, ref bool italic, ref bool rtl, ref bool underline, ref bool subscript, ref bool superscript, int startIdx)
        {
            int length = InsertStartFormatingTags(list, bold, italic, rtl, underline, subscript, superscript, startIdx);
            StructuralizeElements(list, startIdx, length);
        }

        /// <summary>
        /// Renames only elements in the range. Text objects inside it keep their state.
        /// </summary>
        private void StructuralizeElements(List<ITransUnitObject> list, int startIdx, int length)
        {
            for (int i = 0; i < length; i++)
            {
                if (list[startIdx + i] is TransUnitElement element)
                {
                    element.ChangeNameToStructural();
                }
            }
        }

        /// <summary>
        /// Three catalogue passes, one for each marker name, each with its own catalogue field.
        /// </summary>
        private void CatalogizeHiddenAndExcludedContent(List<ITransUnitObject> list)
        {
            CatalogizeHiddenAndExcludedContent(list, "excl-ext", scExcludedExternalCatalog);
            CatalogizeHiddenAndExcludedContent(list, "excl-int", scExcludedInternalCatalog);
            CatalogizeHiddenAndExcludedContent(list, "hidden", scHiddenCatalog);
        }
    }
}
