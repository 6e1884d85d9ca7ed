using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MSWord
{
    public class Group : RTFDomItem
    {
        private MSWordConverter document;
        private FastKeywordList keywords;
        private ArrayList plainTexts;
        private ArrayList groups;
        private List<RTFDomItem> slots;
        private bool hidden;
        private bool hiddenText;
        private bool toBeRemoved;
        private int codepage;
        private Group parent;
        private bool isActList;
        private int uc;
        private bool isLineBreakAfter;
        private bool isFootNote;
        private ExludedStyleType isExcludedStyle;
        private bool hasAnnotationKeyword;
        private SpecialFormatStyle specialFormatStyle;
        private bool tradosBilingHidden;
        private bool isStyleGroup;
        private bool dbch;
        private bool isIndexEntry;
        private bool isSpecialFieldGroup;
        private bool rightToLeftRun; //If this group contains any keyword rtlch then it is set to true.
        private int indexInParent = -1;
        private GroupFormatting groupFormattingActual = new GroupFormatting(); //Not used for now, as we delete so much rtf stuff, but maybe it would be useful...
        private GroupFormatting groupFormattingAtStart = new GroupFormatting(); //This is the formatting info at the beginning of this group
        private GroupFormatting associatedFormatting = new GroupFormatting(); //If the group starts with a keyword with an asterisk,
        //then we notice it, but the real formatting info may come in the middle of the group (e.g. <cs16\*\cs16\ab...>)

        /// <summary>
        /// Gets or sets the MSWordConverter
        /// </summary>
        public MSWordConverter Document
        {
            get { return document; }
            set { document = value; }
        }

        /// <summary>
        /// Gets or sets the FastKeywordList
        /// </summary>
        public FastKeywordList Keywords
        {
            get { return keywords; }
            set { keywords = value; }
        }

        /// <summary>
        /// Gets or sets an ArrayList of PlainText
        /// </summary>
        public ArrayList PlainTexts
        {
            get { return plainTexts; }
            set { plainTexts = value; }
        }

        /// <summary>
        /// Gets or sets an ArrayList of groups
        /// </summary>
        public ArrayList Groups
        {
            get { return groups; }
            set { groups = value; }
        }

        /// <summary>
        /// Gets or sets the slots
        /// </summary>
        public List<RTFDomItem> Slots
        {
            get { return slots; }
            set { slots = value; }
        }

        /// <summary>
        /// Gets or sets if the group is hidden
        /// </summary>
        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        /// <summary>
        /// Gets or sets the hiddenText attribute
        /// </summary>
        public bool HiddenText
        {
            get { return hiddenText; }
            set { hiddenText = value; }
        }

        /// <summary>
        /// Gets or sets the toBeRemoved attribute
        /// </summary>
        public bool ToBeRemoved
        {
            get { return toBeRemoved; }
            set { toBeRemoved = value; }
        }

        /// <summary>
        /// Gets or sets the codepage
        /// </summary>
        public int Codepage
        {
            get { return codepage; }
            set { codepage = value; }
        }

        /// <summary>
        /// Gets or sets the parent object
        /// </summary>
        public Group Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Gets or sets if this object is a listobject
        /// </summary>
        public bool IsActList
        {
            get { return isActList; }
            set { isActList = value; }
        }

        /// <summary>
        /// Gets or sets the UC value.
        /// </summary>
        public int UC
        {
            get { return uc; }
            set { uc = value; }
        }

        /// <summary>
        /// Gets or sets if there is a line break after the group
        /// </summary>
        public bool IsLineBreakAfter
        {
            get { return isLineBreakAfter; }
            set { isLineBreakAfter = value; }
        }

        /// <summary>
        /// Gets or sets if this object is a footnote
        /// </summary>
        public bool IsFootNote
        {
            get { return isFootNote; }
            set { isFootNote = value; }
        }

        /// <summary>
        /// Gets or sets the "isexcludedstyle" value.
        /// </summary>
        public ExludedStyleType IsExcludedStyle
        {
            get { return isExcludedStyle; }
            set { isExcludedStyle = value; }
        }

        /// <summary>
        /// Gets the hasannotationkeyword value
        /// </summary>
        public bool HasAnnotationKeyword
        {
            get { return hasAnnotationKeyword; }
        }

        /// <summary>
        /// Gets or sets the specialFormatStyle attribute
        /// </summary>
        public SpecialFormatStyle SpecialFormatStyle
        {
            get { return specialFormatStyle; }
            set { specialFormatStyle = value; }
        }

        /// <summary>
        /// Gets or sets the index in the parent's underlying item collection.
        /// </summary>
        public int IndexInParent
        {
            get { return indexInParent; }
            set { indexInParent = value; }
        }

        /// <summary>
        /// Gets or sets the TradosBilingHidden attribute
        /// </summary>
        public bool TradosBilingHidden
        {
            get { return tradosBilingHidden; }
            set { tradosBilingHidden = value; }
        }


        /// <summary>
        /// Gets or sets the IsStyleGroup attribute
        /// </summary>
        public bool IsStyleGroup
        {
            get { return isStyleGroup; }
            set { isStyleGroup = value; }
        }

        /// <summary>
        /// Gets or sets the Dbch attribute
        /// </summary>
        public bool Dbch
        {
            get { return dbch; }
            set { dbch = value; }
        }

        /// <summary>
        /// Gets or sets the IsIndexEntry attribute, indiciating if this is an XE field
        /// </summary>
        public bool IsIndexEntry
        {
            get { return isIndexEntry; }
            set { isIndexEntry = value; }
        }

        /// <summary>
        /// Gets or sets the RightToLeftRun attribute
        /// </summary>
        public bool RightToLeftRun
        {
            get { return rightToLeftRun; }
            set { rightToLeftRun = value; }
        }

        /// <summary>
        /// Gets or sets the IsSpecialFieldGroup attribute
        /// </summary>
        public bool IsSpecialFieldGroup
        {
            get { return isSpecialFieldGroup; }
            set { isSpecialFieldGroup = value; }
        }

        public GroupFormatting GroupFormattingActual { get => groupFormattingActual; set => groupFormattingActual = value; }
        public GroupFormatting GroupFormattingAtStart { get => groupFormattingAtStart; set => groupFormattingAtStart = value; }
        public GroupFormatting AssociatedFormatting { get => associatedFormatting; set => associatedFormatting = value; }

        public Group(MSWordConverter document, Group parent, bool hidden)
        {
            this.keywords = new FastKeywordList();
            this.plainTexts = new ArrayList();
            this.groups = new ArrayList();
            this.slots = new List<RTFDomItem>();

            this.document = document;
            this.parent = parent;
            this.hidden = hidden;
            this.isLineBreakAfter = false;
            this.isExcludedStyle = ExludedStyleType.None;
            this.isFootNote = false;

            // A child takes over the parent's uc and codepage. A root group defaults uc to 1, and
            // its codepage stays 0.
            if (parent != null)
            {
                uc = this.parent.uc;
                this.codepage = this.parent.codepage;
            }
            else
            {
                uc = 1;
            }
        }

        /// <summary>
        /// Registers a new piece of plain text in the group
        /// </summary>
        /// <param name="keyword">The content of the plain text</param>
        /// <param name="start">The start pointer of This plain text</param>
        public void AddPlainText(BridarixStringBuilder keyword, int start, bool isSpecialPlaintext)
        {
            // Text starting with 'L' and a digit is kept as plain text even in a hidden group, so
            // it is not turned into an escaped keyword.
            bool isLLCodes = keyword.Length > 1 && keyword[0] == 'L' && Char.IsDigit(keyword[1]);
            // Hidden text is written out verbatim through the keyword list, so it must already be
            // RTF-escaped here, or the exported group would break the brace balance.
            if (hidden && !isLLCodes)
            {
                // hidden plaintext should by escaped right away, this is important for all write operations to keep syntax valid
                string kw = keyword.ToString();
                // The backslash has to be escaped before the braces; otherwise the backslashes
                // added for the braces would be doubled again.
                if (kw.IndexOf('\\') > -1) kw = kw.Replace("\\", "\\\\");
                if (kw.IndexOf('{') > -1) kw = kw.Replace("{", "\\{");
                if (kw.IndexOf('}') > -1) kw = kw.Replace("}", "\\}");
                SmartKeyword skw = new SmartKeyword(kw, true);
                skw.IsSpecialHiddenPlaintext = isSpecialPlaintext;
                keywords.Add(skw); // add hidden one also as special keyword, so export will easily use it
                slots.Add(skw);
            }
            else
            {
                PlainText text = new PlainText(keyword, start, document, this);
                plainTexts.Add(text);
                slots.Add(text);
            }
        }

        /// <summary>
        /// Registers a new keyword in the group
        /// </summary>
        /// <param name="skw"></param>
        public void AddKeyword(SmartKeyword skw)
        {
            if (skw == null) throw new NullReferenceException("Attempting to add null SmartKeyword to group");
            keywords.Add(skw);
            slots.Add(skw);

            // Once set, the flag stays true on later adds; only RemoveKeyword recomputes it.
            if (!hasAnnotationKeyword)
                hasAnnotationKeyword = skw.KeywordBase == SmartKeyword.kwAnnotation.KeywordBase;
        }

        /// <summary>
        /// Removes a keyword from a group
        /// </summary>
        /// <param name="skw"></param>
        public void RemoveKeyword(SmartKeyword skw)
        {
            // This removes the keyword only from the keyword list, not from slots, so Export still
            // writes it.
            keywords.Remove(skw);
            if (hasAnnotationKeyword && skw.KeywordBase == SmartKeyword.kwAnnotation.KeywordBase)
                hasAnnotationKeyword = RTFDocumentHelper.HasKeyword(skw, this);

        }

        /// <summary>
        /// Creates and returns a new group as a child for this one
        /// </summary>
        /// <returns></returns>
        public Group AddGroup()
        {
            Group grp = new Group(document, this, hidden);
            groups.Add(grp);
            slots.Add(grp);
            return grp;
        }

        /// <summary>
        /// Exports the group as RTF
        /// </summary>
        /// <returns></returns>
        public string Export()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            // Slots keep the document order of keywords, texts, fragments and subgroups; Export
            // walks only this list, not the typed lists.
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i] is PlainText)
                    sb.Append(((PlainText)slots[i]).Export());
                else if (slots[i] is SmartKeyword)
                    sb.Append(((SmartKeyword)slots[i]).ToString());
                else if (slots[i] is RTFFragment)
                    sb.Append((slots[i] as RTFFragment).content);
                else
                    sb.Append(((Group)slots[i]).Export());
            }
            sb.Append("}");
            if (isLineBreakAfter)
                sb.Append("\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// gets the first keyword registered with this group that is built from the given content
        /// </summary>
        /// <param name="keyword">The content of the keyword we are looking for</param>
        /// <returns></returns>
        public SmartKeyword FindKeywordFirst(string keyword)
        {
            foreach (SmartKeyword kw in keywords)
            {
                if (kw.KeywordBase == keyword)
                    return kw;
            }

            return null;
        }

        /// <summary>
        /// Returns if the group has a given keyword
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public bool HasKeyword(string keyword)
        {
            return (keywords.HasKeyword(keyword));
        }

        /// <summary>
        /// Returns if this group or a child group has a plaintext in it
        /// </summary>
        /// <returns></returns>
        public bool HasPlainTextInGroupOrInChild()
        {
            // Text in a hidden group does not count, but hidden groups are still searched for
            // visible descendants.
            if (plainTexts.Count > 0 && !hidden)
                return true;
            foreach (Group grp in groups)
            {
                if (grp.HasPlainTextInGroupOrInChild())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// debug
        /// </summary>
        /// <param name="text"></param>
        public bool DebugHasPlaintext(string text)
        {
            if (plainTexts == null || plainTexts.Count < 1)
                return false;

            foreach (PlainText pt in plainTexts)
            {
                if (pt.Content.ToString().Contains(text))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Find out if we are inside a special keyword somewhere up the tree.
        /// </summary>
        /// <param name="kw">Is actually a "keyword base", e.g. "equ".</param>
        /// <returns></returns>
        public bool IsInsideGroupByKeyword(string kw)
        {
            if (HasKeyword(kw))
                return true;
            else if (parent != null)
                return parent.IsInsideGroupByKeyword(kw);
            else
                return false;
        }


        /// <summary>
        /// Find out if we are inside a special keyword somewhere up the tree.
        /// </summary>
        /// <param name="kw">Is actually a "keyword base", e.g. "equ".</param>
        /// <returns></returns>
        public bool IsInsideGroupByKeywordFast(string keyword, int kwIndexToCheckUntil, int maxLevelsToGoUp)
        {
            //The first few keywords are the "interesting" ones, this should iterate over maximum 3 items,
            //much faster than iterating through several slots.
            for (int i = 0; i < Math.Min(kwIndexToCheckUntil, keywords.Count); i++)
            {
                if (keywords[i].KeywordBase == keyword) return true;
            }
            if (parent != null && maxLevelsToGoUp != 0) return parent.IsInsideGroupByKeywordFast(keyword, kwIndexToCheckUntil, --maxLevelsToGoUp);
            return false;
        }

        /// <summary>
        /// Checks whether this group or a parent group is a hyperlink, i.e. has the HYPERLINK keyword inside a field group.
        /// </summary>
        /// <param name="hyperlinkGroupParent"></param>
        /// <returns></returns>
        public bool IsHyperlinkGroupOrInside(out Group hyperlinkGroupParent)
        {
            hyperlinkGroupParent = null;

            //Hyperlink group is the one  that contains: field fldrslt HYPERLINK/INCLUDEPICTURE {\*\link... or fldrslt/field or real link}
            if (checkForHyperlinkKeyword(false))
            {
                hyperlinkGroupParent = this;
                return true;
            }

            // Innermost parent group has an fldrslt as 1st keyword
            if (parent != null && parent.slots[0] is SmartKeyword && ((SmartKeyword)parent.slots[0]).KeywordBase == "fldrslt")
            {
                if (parent.checkForHyperlinkKeyword(true))
                {
                    hyperlinkGroupParent = parent;
                    return true;
                }
                if (parent.parent != null && parent.parent.slots[0] is SmartKeyword && ((SmartKeyword)parent.parent.slots[0]).KeywordBase == "field")
                {
                    if (parent.parent.checkForHyperlinkKeyword(true))
                    {
                        hyperlinkGroupParent = parent.parent;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Examines this group for a HYPERLINK keyword
        /// </summary>
        /// <param name="recursiveSubgroups"></param>
        /// <returns></returns>
        private bool checkForHyperlinkKeyword(bool recursiveSubgroups)
        {
            //" \"HYPERLINK          -> <slots[0],"HYPERLINK">
            foreach (SmartKeyword kw in keywords)
                if (kw.Number == int.MaxValue && kw.Whole.Contains(@"HYPERLINK"))
                    return true;
            if (recursiveSubgroups)
                foreach (Group grp in groups)
                    if (grp.checkForHyperlinkKeyword(recursiveSubgroups))
                        return true;

            return false;
        }

        /// <summary>
        /// Creates a new group and copies finds a place in the group to split the group into two halves.
        /// </summary>
        /// <param name="slotIdx"></param>
        /// <param name="charIdx"></param>
        /// <returns></returns>
        public Group SplitForBilingualExport(int slotIdx, int charIdx, TradosRTFHelper.RTFDomItemCopyPredicate keepItemDuplicatedPredicate, RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment)
        {
            // Splitting after the last character position of the last slot would leave nothing for
            // the second half, so null is returned.
            if (slotIdx == this.slots.Count - 1 && charIdx < 1)
                return null;
            // The clone is taken before truncating, so it still holds the full slot list; the
            // cleaning below strips its first half.
            Group newgrp = this.Clone();
            //Remove everything after the split point
            this.slots.RemoveRange(slotIdx + 1, this.slots.Count - slotIdx - 1);
            if (this.slots[slotIdx] is PlainText && charIdx > 0)
            {
                PlainText pt = this.slots[slotIdx] as PlainText;
                // Split cuts pt.Content at charIdx and returns the tail, so this group keeps the
                // head of the split text.
                BridarixStringBuilder remaining = pt.Content.Split(charIdx);
                if (remaining != null)
                {
                    // The tail goes right after the split slot in the clone. Its start is derived
                    // from the end of the original text minus the tail length.
                    newgrp.slots.Insert(slotIdx + 1, new PlainText(remaining, pt.End - remaining.Length, pt.Document, newgrp));
                }
            }

            RTFDomItem slotItem = newgrp.slots[slotIdx];
            newgrp.CleanGroupDuringBilingualExport(keepItemDuplicatedPredicate, slotIdx, firstBilingualTextInSegment1, firstBilingualTextInSegment2, lastBilingualTextInSegment);

            return newgrp;
        }

        /// <summary>
        /// Removes everything which is not in the original document (eg hidden, ocurrence count, review range separaters),
        /// and only copies the related stuff.
        /// </summary>
        /// <param name="keepItemDuplicatedPredicate"></param>
        /// <param name="cleanEndsAtPosition"></param>
        public void CleanGroupDuringBilingualExport(TradosRTFHelper.RTFDomItemCopyPredicate itemRemainsInGroup, int cleanEndsAtPosition, RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment)
        {
            // int.MinValue means clean the whole group. Otherwise only slots up to
            // cleanEndsAtPosition are examined, and the bound drops with each removal so the same
            // original range is covered.
            for (int i = 0; i < (cleanEndsAtPosition == int.MinValue ? this.slots.Count : Math.Min(this.slots.Count, cleanEndsAtPosition + 1)); )
            {
                var slot = slots[i];
                // All plain text is dropped, along with items marked as not from the original
                // document and keywords whose text starts with '~'.
                if (this.slots[i] is PlainText || this.Slots[i].DoesNotBelongToTheOriginalDoc || (this.slots[i] is SmartKeyword && ((SmartKeyword)this.slots[i]).Whole.Length > 0 && ((SmartKeyword)this.slots[i]).Whole[0] == '~'))
                {
                    this.slots.RemoveAt(i);
                    if (cleanEndsAtPosition != int.MinValue) cleanEndsAtPosition--;
                    continue;
                }
                if (!itemRemainsInGroup(this, slot, firstBilingualTextInSegment1, firstBilingualTextInSegment2, lastBilingualTextInSegment))
                {
                    this.slots.RemoveAt(i);
                    if (cleanEndsAtPosition != int.MinValue) cleanEndsAtPosition--;
                    continue;
                }
                if (slot is Group)
                {
                    (slot as Group).CleanGroupDuringBilingualExport(itemRemainsInGroup, int.MinValue, firstBilingualTextInSegment1, firstBilingualTextInSegment2, lastBilingualTextInSegment);
                    i++;
                }
                else i++;
            }
        }

        /// <summary>
        /// Clones this group, but does not clone the group's parent, so the resulting group will have parent=null
        /// </summary>
        /// <returns>The cloned group</returns>
        public Group Clone()
        {
            // MemberwiseClone copies parent and flags too; the lists are replaced right away so
            // the clone never shares collections with the source.
            Group tmp = (Group)this.MemberwiseClone();
            tmp.slots = new List<RTFDomItem>();
            tmp.keywords = new FastKeywordList();
            tmp.plainTexts = new ArrayList();
            tmp.groups = new ArrayList();
            for (int i = 0; i < this.slots.Count; i++)
            {
                if (slots[i] is PlainText)
                {
                    PlainText pt = slots[i] as PlainText;
                    // Cloned text goes through AddPlainText, so in a hidden group it is stored as
                    // an escaped keyword, not as PlainText.
                    tmp.AddPlainText(new BridarixStringBuilder(pt.Content.ToString()), pt.Start, false);
                }
                else if (this.slots[i] is SmartKeyword)
                {
                    tmp.AddKeyword(new SmartKeyword((this.slots[i] as SmartKeyword).ToString(),
                        (this.slots[i] as SmartKeyword).Number == int.MaxValue && (this.slots[i] as SmartKeyword).KeywordBase == ""));
                }
                else if (this.slots[i] is RTFFragment)
                {
                    // Fragments are added to slots only, so the typed lists of the clone do not
                    // include them.
                    tmp.slots.Add(new RTFFragment((this.slots[i] as RTFFragment).content));
                }
                else if (this.slots[i] is Group)
                {
                    // A child clone keeps its MemberwiseClone parent, which is the source group;
                    // callers that need correct parents run FixSubGroupParents.
                    Group g = (this.slots[i] as Group).Clone();
                    tmp.slots.Add(g);
                    tmp.groups.Add(g);

                }
                // Relies on each branch adding exactly one slot, so tmp.slots[i] lines up with
                // this.slots[i]. A slot of any other type would break this indexing.
                tmp.slots[i].DoesNotBelongToTheOriginalDoc = this.slots[i].DoesNotBelongToTheOriginalDoc;
            }
            return tmp;
        }

        /// <summary>
        /// Clones this group. Goes deep through all items in the group and the group's parent groups,
        /// placing a boundary around the contents. The contents are, similar to a IList<T>.GetRange, all
        /// items between fromIdx and toIdx in this group, as well as all their parents. The contents is meant
        /// to mean texts and those keywords that are lexically before this group.
        /// </summary>
        /// <param name="fromIdx">The index of the first item of this group to clone.</param>
        /// <param name="toIdx">The index of the last item of this group to clone.</param>
        /// <returns>The cloned group</returns>
        public Group RecursiveClone(int fromPTidx, int firstPTcharidx, string lastPTinsideId, string firstPTInsideId, int lastPTcharidx, RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment, Dictionary<RTFFragment, PlainText> replaceDict, TradosRTFHelper.RTFDomItemCopyPredicate copyItemPredicate)
        {
            bool finished = false;
            Group grp = RecursiveClone(fromPTidx, firstPTcharidx, lastPTinsideId, firstPTInsideId, lastPTcharidx, firstBilingualTextInSegment1, firstBilingualTextInSegment2, lastBilingualTextInSegment, replaceDict, copyItemPredicate, out finished, true);
            // The recursive build gives each wrapper group the parent taken from the source tree,
            // so parents are reset to the new tree here and checked before returning.
            grp.FixSubGroupParents();
            grp.AssertSubGroupParents();
            return grp;
        }

        /// <summary>
        /// Clones this group. Goes deep through all items in the group and the group's parent groups,
        /// placing a boundary around the contents. The contents are, similar to a IList<T>.GetRange, all
        /// items between fromIdx and toIdx in this group, as well as all their parents. The contents is meant
        /// to mean texts and those keywords that are lexically before this group.
        /// </summary>
        /// <param name="fromIdx">The index of the first item of this group to clone.</param>
        /// <param name="toIdx">The index of the last item of this group to clone.</param>
        /// <returns>The cloned group</returns>
        private Group RecursiveClone(int fromPTidx, int firstPTcharidx, string lastPTinsideId, string firstPTInsideId, int lastPTcharidx,
            RTFDomItem firstBilingualTextInSegment1, RTFDomItem firstBilingualTextInSegment2, RTFDomItem lastBilingualTextInSegment,
            Dictionary<RTFFragment, PlainText> replaceDict, TradosRTFHelper.RTFDomItemCopyPredicate copyItemPredicate, out bool finished, bool continueWithParent)
        {
            // The tree is built bottom-up: this level is copied into top, and then top is wrapped
            // by a new group for each source ancestor.
            Group top = new Group(document, this, hidden);
            top.codepage = this.codepage;

            //Start going upwards to the parents, building the structure up-to-bottom that copies down into this structure.

            Group currentGroupFromTreeBottomUp = this;
            int firstValidIndexAtGroup = 0;
            bool finishedSoBreakTheWhileLoop = false;

            do
            {
                for (int i = firstValidIndexAtGroup; i < currentGroupFromTreeBottomUp.slots.Count; i++)
                {
                    RTFDomItem curitem = currentGroupFromTreeBottomUp.slots[i];
                    // Items not from the original document are skipped, except fragments, which
                    // may be swapped through replaceDict.
                    if ((!curitem.DoesNotBelongToTheOriginalDoc || curitem is RTFFragment) && copyItemPredicate.Invoke(currentGroupFromTreeBottomUp, curitem, firstBilingualTextInSegment1, firstBilingualTextInSegment2, lastBilingualTextInSegment))
                    {
                        if (curitem is SmartKeyword)
                        {
                            // Keywords are added as the same instances, not copies, so both trees
                            // share them.
                            top.AddKeyword(curitem as SmartKeyword);
                        }
                        else if (curitem is PlainText)
                        {
                            //The first plaintext in the skipping group (tree-bottom-one) has an index. We omit since it is empty anyway.
                            if (currentGroupFromTreeBottomUp != this || i >= fromPTidx)
                            {
                                PlainText pt = curitem as PlainText;
                                //To cut before the end?
                                if (pt.Content.ToString().Contains(lastPTinsideId))
                                {
                                    int firstCharIdx = 0;
                                    if (pt.Content.ToString().Contains(firstPTInsideId))
                                    {
                                        firstCharIdx = firstPTcharidx;
                                    }
                                    // The text holding the last id is cut at lastPTcharidx
                                    // inclusive. If it also holds the first id, the cut starts at
                                    // firstPTcharidx. Example: first 2 and last 5 copy four
                                    // characters.
                                    top.AddPlainText(new BridarixStringBuilder(pt.Content.ToString().Substring(firstCharIdx, lastPTcharidx + 1 - firstCharIdx)), pt.Start, false);
                                    finishedSoBreakTheWhileLoop = true;
                                    break;
                                }
                                else
                                    top.AddPlainText(new BridarixStringBuilder(pt.Content.ToString()), pt.Start, false);
                            }
                        }
                        else if (curitem is RTFFragment)
                        {
                            if (replaceDict.ContainsKey(curitem as RTFFragment))
                                top.slots.Add(replaceDict[curitem as RTFFragment]);
                            else
                                top.slots.Add(curitem);
                        }
                        else if (curitem is Group)
                        {
                            // The finished flag from a subgroup stops copying at every level above
                            // it as well.
                            Group sub = ((Group)curitem).RecursiveClone(-1, firstPTcharidx, lastPTinsideId, firstPTInsideId, lastPTcharidx,
                                                firstBilingualTextInSegment1, firstBilingualTextInSegment2, lastBilingualTextInSegment,
                                                replaceDict, copyItemPredicate, out finishedSoBreakTheWhileLoop, false);
                            sub.parent = top;
                            top.slots.Add(sub);
                            top.groups.Add(sub);
                            if (finishedSoBreakTheWhileLoop)
                                break;
                        }
                    }

                }//for
                //Go upwards.
                if (continueWithParent && !finishedSoBreakTheWhileLoop)
                {
                    //Creating the new parent of "top"
                    Group newparent = new Group(currentGroupFromTreeBottomUp.document, currentGroupFromTreeBottomUp.parent,
                        currentGroupFromTreeBottomUp.parent != null ? currentGroupFromTreeBottomUp.parent.hidden : false);

                    top.Parent = newparent;
                    newparent.groups.Add(top);
                    newparent.slots.Add(top);

                    top = newparent;
                    // The climb resumes in the parent just after the slot of the group just
                    // copied, so earlier siblings are never copied. IndexOf is used when no index
                    // is cached.
                    if (currentGroupFromTreeBottomUp.indexInParent != -1)
                    {
                        firstValidIndexAtGroup = currentGroupFromTreeBottomUp.indexInParent + 1;
                    }
                    else
                    {
                        firstValidIndexAtGroup = currentGroupFromTreeBottomUp.parent.slots.IndexOf(currentGroupFromTreeBottomUp) + 1;
                    }
                    currentGroupFromTreeBottomUp = currentGroupFromTreeBottomUp.parent;
                }
            } while (continueWithParent && !finishedSoBreakTheWhileLoop);
            finished = finishedSoBreakTheWhileLoop;
            return top;
        }



        /// <summary>
        /// Travels the tree upwards from the current level up to lastGroup, checking every group if check(group) is true.
        /// </summary>
        /// <param name="lastGroup"></param>
        /// <param name="check"></param>
        /// <returns></returns>
        public Group RecursiveFindGroup(Group lastGroup, GroupCheckDelegate check, bool followUpToParent)
        {
            Group current = this;
            int firstValidIndexAtGroup = 0;
            Group found = null;
            do
            {
                if (check(current))
                    return current;
                for (int i = firstValidIndexAtGroup; i < current.slots.Count; i++)
                {
                    if (current.slots[i] is Group)
                    {
                        if (current.slots[i] == lastGroup)
                            break;

                        Group gr = (current.slots[i] as Group).RecursiveFindGroup(lastGroup, check, false);
                        if (gr != null)
                            return gr;
                    }
                }

                //Go upwards.
                if ((!(followUpToParent && current.parent != null && current.parent != lastGroup)))
                {
                    break;
                }
                else
                {
                    // The search resumes in the parent just after the slot of the current group.
                    firstValidIndexAtGroup = current.parent.slots.IndexOf(current) + 1;
                    current = current.parent;
                }
            } while (found == null);
            return found;
        }

        public RTFDomItem RecursiveFindItem(RTFDomItemCheckDelegate check, int levelsToGoUp, int idxCheckUntil, bool checkSubGroups)
        {
            if (check(this))
                return this;
            // -1 means all slots. When climbing, the limit is this group's index in its parent, so
            // only earlier siblings are searched.
            for (int i = 0; i < (idxCheckUntil == -1 ? slots.Count : idxCheckUntil); i++)
            {
                if (check(slots[i]))
                    return slots[i];
                if (checkSubGroups && slots[i] is Group)
                {
                    RTFDomItem ret = (slots[i] as Group).RecursiveFindItem(check, 0, -1, checkSubGroups);
                    if (ret != null)
                        return ret;
                }
            }
            // Each level up passes one less, so levelsToGoUp counts ancestor levels.
            if (levelsToGoUp > 0 && parent != null)
            {
                return parent.RecursiveFindItem(check, --levelsToGoUp, indexInParent == -1 ? parent.slots.IndexOf(this) : indexInParent, checkSubGroups);
            }
            return null;
        }

        //Checks if the given item is after the specified item.

        public bool IsItemAfterSpecifiedItem(RTFDomItem afterthis, RTFDomItem itemInQuestion, int stopAfterLevels)
        {
            // Only slots before itemInQuestion are searched. IndexOf returning -1 leaves nothing
            // to search at this level, and only the climb continues.
            for (int i = slots.IndexOf(itemInQuestion) - 1; i >= 0; i--)
            {
                if (slots[i] is Group)
                {
                    if (((Group)slots[i]).RecursiveFindItem((g) => g == afterthis, 0, -1, true) != null)
                        return true;
                }
                else
                {
                    // A plain text also counts as a match when its content ends with the text of
                    // afterthis, not just when it is the same instance.
                    if (Slots[i] is PlainText && afterthis is PlainText && ((PlainText)slots[i]).Content.endsWith(((PlainText)afterthis).ToString()))
                        return true;
                    if (slots[i] == afterthis)
                        return true;
                }
            }
            if (stopAfterLevels > 0 && parent != null)
            {
                return parent.IsItemAfterSpecifiedItem(afterthis, this, --stopAfterLevels);
            }
            return false;
        }

        public bool IsItemBeforeSpecifiedItem(RTFDomItem beforethis, RTFDomItem itemInQuestion, int stopAfterLevels)
        {
            for (int i = slots.IndexOf(itemInQuestion) + 1; i < slots.Count; i++)
            {
                if (slots[i] is Group)
                {
                    if (((Group)slots[i]).RecursiveFindItem((g) => g == beforethis, 0, -1, true) != null)
                        return true;
                }
                else
                {
                    if (slots[i] == beforethis)
                        return true;
                }
            }
            if (stopAfterLevels > 0 && parent != null)
            {
                return parent.IsItemBeforeSpecifiedItem(beforethis, this, --stopAfterLevels);
            }
            return false;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" {");
            for (int i = 0; i < slots.Count; i++)
            {
                sb.Append(slots[i].ToString());
                // Output is cut off once it passes 150 characters.
                if (sb.Length > 150)
                {
                    break;
                }
            }
            sb.Append("} ");
            return sb.ToString();
        }

        /// <summary>
        /// Checks that every subgroup has this group as its parent, throws otherwise.
        /// </summary>
        public void AssertSubGroupParents()
        {
            foreach (RTFDomItem item in this.slots)
            {
                if (item is Group)
                {
                    // Throws ApplicationException on the first subgroup whose parent is not this
                    // group.
                    if ((item as Group).Parent != this)
                        throw new ApplicationException("RTF DOM: subgroup is misplaced, or parent is wrong.");
                    (item as Group).AssertSubGroupParents();
                }
            }
        }

        /// <summary>
        /// Parents of subgroups possibly has wrong information sometimes, this ensures the groups all have their parents set at least
        /// at this level.
        /// </summary>
        public void FixSubGroupParents()
        {
            foreach (RTFDomItem item in this.slots)
            {
                if (item is Group)
                {
                    (item as Group).Parent = this;
                    (item as Group).FixSubGroupParents();
                }
            }
        }

        public bool isFirstKeyword(string str)
        {
            if (Slots.Count == 0 || !(Slots[0] is SmartKeyword)) return false;
            return ((SmartKeyword)slots[0]).KeywordBase == str;
        }

        public bool isSecondKeyword(string str)
        {
            if (Slots.Count < 2 || !(Slots[1] is SmartKeyword)) return false;
            return ((SmartKeyword)slots[1]).KeywordBase == str;
        }

        public delegate bool GroupCheckDelegate(Group g);

        public delegate bool RTFDomItemCheckDelegate(RTFDomItem g);
    }

    /// <summary>
    /// Per row, maps label numbers back to the labels they had before some labels were skipped. The
    /// mapping is then used to carry label transformations and segmentable ranges from the
    /// preliminary import into the final one.
    /// </summary>
    class InRowSementPartLabelCorrector
    {
        private class RowSegmentPartLabelCorrection
        {
            int kept;
            int skipped;
            Guid rowGuid;

            internal int FirstLabel { get; private set; }

            Dictionary<int, int> pairs = new Dictionary<int, int>();

            internal RowSegmentPartLabelCorrection(Guid rowId, int firstLabel)
            {
                this.rowGuid = rowId;
                this.FirstLabel = firstLabel;
                skipped = 0;
                kept = 0;
            }

            internal void AddLabelCorrection()
            {
                // Maps the shifted label to the label it had before skipping. Example: FirstLabel
                // 10, one label skipped and then two kept gives 10->11 and 11->12.
                pairs.Add(FirstLabel + kept, FirstLabel + kept + skipped);
                kept++;
            }

            /// <summary>
            /// A skipped label takes no shifted number; it only pushes later kept labels one
            /// further from their shifted position.
            /// </summary>
            internal void SkipLabel()
            {
                skipped++;
            }

            /// <summary>
            /// Throws KeyNotFoundException for a label that was never added through
            /// AddLabelCorrection.
            /// </summary>
            internal int GetOriginal(int shiftedLab)
            {
                return pairs[shiftedLab];
            }
        }

        Dictionary<Guid, RowSegmentPartLabelCorrection> rowCorrections;

        public InRowSementPartLabelCorrector()
        {
            this.rowCorrections = new Dictionary<Guid, RowSegmentPartLabelCorrection>();
        }

        /// <summary>
        /// Each row may be tracked only once; Dictionary.Add throws on a duplicate row id.
        /// </summary>
        internal void TrackCorrectionOfRow(Guid rowId, int firstLabel)
        {
            rowCorrections.Add(rowId, new RowSegmentPartLabelCorrection(rowId, firstLabel));
        }

        internal void AddLabelCorrection(Guid rowId)
        {
            rowCorrections[rowId].AddLabelCorrection();
        }

        internal void SkipLabel(Guid rowId)
        {
            rowCorrections[rowId].SkipLabel();
        }

        /// <summary>
        /// For every structural label of the row, it looks up the pre-skip label and maps all old
        /// labels that import gave it onto the final label. Rows with a negative first label are
        /// left alone.
        /// </summary>
        internal void CorrectLabelsForRow(RentaZo.DocConverterFramework.Sdk.LabelTransformationDictionary ltdAfterPrelimImport,
            RentaZo.CoreStructures.RowMeta meta, RentaZo.DocConverterFramework.Sdk.LabelTransformationDictionary ltdFinal)
        {
            if (meta.FirstStructuralTagLabel < 0) return;
            var rowcorr = rowCorrections[meta.RowID];
            for (int i = meta.FirstStructuralTagLabel; i <= meta.LastStructuralTagLabel; i++)
            {
                var orgShiftedLabel = rowcorr.GetOriginal(i);
                List<int> oldLabels = ltdAfterPrelimImport.NewLabelToOldLabels[orgShiftedLabel];
                foreach (var label in oldLabels)
                    ltdFinal.MapOldLabel(i, label, true);
            }
        }

        internal void MapSegmentableRanges(RentaZo.DocConverterFramework.Sdk.SegmentableRangeBoundaryInformation srbiAfterPrelimImport
            , List<RentaZo.CoreStructures.TranslationRowImpl> rows
            , RentaZo.DocConverterFramework.Sdk.SegmentableRangeBoundaryInformation srbiFinal)
        {
            // The range walk below assumes the prelim ranges are ordered by starting label;
            // sorting first is required for the cursor logic.
            srbiAfterPrelimImport.SortAcordingToStartingLabelAndCheckSanity();


            // Cursor into the prelim ranges sorted by starting label; it only moves forward, so
            // rows must come in label order for ranges to be built right.
            int curSrbiPos = 0;
            int? start = null;
            int? end = null;
            foreach (var row in rows)
            {
                // Rows with a negative first structural label carry no labels and take no part in
                // the mapping.
                if (row.Meta.FirstStructuralTagLabel < 0)
                    continue;
                var rowcorr = rowCorrections[row.Meta.RowID];
                for (int i = (row.Meta.FirstStructuralTagLabel); i <= row.Meta.LastStructuralTagLabel; i++)
                {
                    var orgShiftedLabel = rowcorr.GetOriginal((i));
                    // Closes the open range once the next sorted prelim range starts at or before
                    // this label's pre-shift value, so labels split across prelim ranges stay
                    // split in the final ranges. The current label is not folded into the closed
                    // range; it opens the next one below.
                    if ((end != null) && (curSrbiPos + 1 < srbiAfterPrelimImport.RangeCount) && (srbiAfterPrelimImport.GetSortedRange(curSrbiPos + 1).StartingLabel <= orgShiftedLabel))
                    {
                        (srbiFinal).AddRange(start.Value, end.Value);
                        start = null;
                        end = null;
                    }
                    else if ((end != null))
                    {
                        end = i;
                    }
                    // A new range opens on the first label overall and right after a range was
                    // closed. The cursor then moves past every prelim range that starts below the
                    // label's pre-shift value, so the check above compares against the range that
                    // follows.
                    if ((start == null))
                    {
                        start = i;
                        end = i;
                        while ((curSrbiPos < srbiAfterPrelimImport.RangeCount) && (srbiAfterPrelimImport.GetSortedRange(curSrbiPos).StartingLabel < orgShiftedLabel))
                            curSrbiPos++;
                    }
                }
            }
            // A range still open after the last row has not been written yet; without this the
            // tail of the document would get no segmentable range.
            if ((end != null))
            {
                srbiFinal.AddRange(start.Value, end.Value);
                start = null;
                end = null;
            }
        }
    }


}
