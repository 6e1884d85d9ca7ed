/*
 * Works out which autopick hits from an APHitProcessor already appear in a target segment, and
 * orders the hits for insertion. The constructor copies the processor's hit list and clears every
 * hit's position and inserted flag. It then sorts by source position, searches the target's final
 * text for each hit's target wording, and unmarks found hits that lie inside a longer found hit.
 * After that it removes family members that conflict with what was found, spreads the inserted
 * flag to hits sharing a source start, and sorts again. The AutoPickInformation objects are shared
 * with the processor, so every flag and position change is visible through both lists, and
 * GetNextComingItemIndex then reads the finished list to choose a hit relative to a caret
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Translation
{
    /// <summary>
    /// All evaluation happens in the constructor; afterwards APData and GetNextComingItemIndex only
    /// read the result.
    /// </summary>
    public class AutoPickSource
    {
        private Segment sourceSegment;
        /// <summary>
        /// Segment whose FinalText is searched by markHitsInserted and whose characters are
        /// inspected for the word-start check.
        /// </summary>
        private Segment targetSegment;
        /// <summary>
        /// Working list of hits: entries are reordered and removed here, while the objects in it
        /// are the same ones the processor holds.
        /// </summary>
        private List<AutoPickInformation> apData;
        /// <summary>
        /// Value passed to LanguageData.IsNonspacingSource; when that reports true, the word-start
        /// check in markHitsInserted is skipped.
        /// </summary>
        private string targetLanguage;

        /// <summary>
        /// Returns the working list itself, not a copy, so changes made by a caller also affect
        /// GetNextComingItemIndex.
        /// </summary>
        public List<AutoPickInformation> APData
        {
            get { return apData; }
        }

        /// <summary>
        /// The initializer is always overwritten by the constructor's tbHitOrderByRank argument
        /// before compareItems reads it.
        /// </summary>
        bool orderTBHitsPrimarilyByRank = true;

        /// <summary>
        /// The steps must run in this order: flags are cleared before searching, the sort must
        /// precede grouping, killFamilies needs the IsInserted flags the search produced, and
        /// markSynonyms needs hits with equal source starts to be adjacent.
        /// </summary>
        public AutoPickSource(APHitProcessor apHitProcessor, Segment target, bool tbHitOrderByRank)
        {
            sourceSegment = apHitProcessor.SourceSegment;
            //// Ez fontos, mert a hitprocessor object-ben található apData listára hivatkoznánk
            apData = shallowCopyList(apHitProcessor.APData);
            targetSegment = target;
            this.orderTBHitsPrimarilyByRank = tbHitOrderByRank;
            this.targetLanguage = apHitProcessor.TargetLang;
            // flageket visszaalakítja "nincs benne"-re
            reFillInserted();
            // markInsertedItems groups hits in list order, so sorting by source start first means
            // equal target wordings claim successive target occurrences in source order.
            sortHitsForProcessing();
            markInsertedItems(target);
            killFamilies();
            markSynonyms();
            sortHitsForResult();
        }

        private void sortHitsForProcessing()
        {
            // compareItems orders by SourceRange.Start. List.Sort is not stable, so hits that
            // compare equal may end up in any relative order.
            apData.Sort(compareItems);
        }

        private void sortHitsForResult()
        {
            apData.Sort(compareItems);
        }

        /// <param name="targetSegment">transzlációs szegmens</param>
        private void markInsertedItems(Segment targetSegment)
        {
            // Groups hits by target wording. KeyItem makes hits whose HitSegmentTarget the
            // AutoPickSource segment comparer deems equal share one list.
            Dictionary<KeyItem, List<AutoPickInformation>> itemsDict = new Dictionary<KeyItem, List<AutoPickInformation>>();
            KeyItem testKey;

            // Each list receives hits in apData order, so within a group the earlier source
            // positions come first.
            foreach (AutoPickInformation ap in apData)
            {
                testKey = new KeyItem(ap.HitSegmentTarget);
                if (!itemsDict.ContainsKey(testKey))
                {
                    itemsDict[testKey] = new List<AutoPickInformation>();
                    itemsDict[testKey].Add(ap);
                }
                else
                    itemsDict[testKey].Add(ap);
            }

            // markHitsInserted sets TargetStart for each grouped hit and IsInserted for those it
            // finds; markHitsAsNotInserted then unmarks found hits that lie wholly inside a longer
            // found hit.
            markHitsInserted(itemsDict);
            markHitsAsNotInserted(); 
        }

        private void markTagsInserted(Dictionary<TagHit, List<AutoPickInformation>> tagsDict)
        {
            int targetStart;
            int currentStart;
            int len;
            bool allTagsHaveFamily = false;

            len = targetSegment.FinalText.Length;
            foreach (KeyValuePair<TagHit, List<AutoPickInformation>> kvp in tagsDict)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    // ha talált már "akárhol" egy *1*-szerű taget, akkor azt "elhalasztja" az első ezzel kompatibilis találat utáni tagre.
                    // Viszont ha volt olyan, amit a szerkesztő tagnak fogunk tartani, akkor nem muszáj, lehet eleve elölről indítani a keresést.
                    if ((i > 0) && (kvp.Value[i - 1].TargetStart > -1) && (len > kvp.Value[i - 1].TargetStart))
                        currentStart = kvp.Value[i - 1].TargetStart + 1;
                    else
                        if (!allTagsHaveFamily && i > 0 && kvp.Value[i - 1].TargetStart == -1)
                        {
                            kvp.Value[i].TargetStart = -1;
                            continue;
                        }
                        else
                            if (i > 1 & allTagsHaveFamily)
                            {
                                currentStart = currentStart = kvp.Value[i - 1].TargetStart + 1;
                            }
                            else
                            {
                                currentStart = 0;
                            }

                    if (kvp.Value[i].FamilyStart != -1)
                    {
                        if (apData.Any(item => item.IsInserted &&
                            item.FamilyStart == kvp.Value[i].FamilyStart &&
                            item.RankInFamily == kvp.Value[i].RankInFamily))
                        {
                            targetStart = -1;
                            allTagsHaveFamily = true;
                            kvp.Value[i].IsInserted = targetStart > -1;
                            kvp.Value[i].TargetStart = targetStart;
                            continue;
                        }
                    }
                    targetStart = findTagsInSegment(targetSegment, kvp.Value[i].HitSegmentTarget, currentStart);
                    allTagsHaveFamily = false;
                    kvp.Value[i].IsInserted = targetStart > -1;
                    kvp.Value[i].TargetStart = targetStart;
                }
            }
        }

        /// <summary>
        /// Gives each member of a group its own occurrence, because the search for member i starts
        /// one character after where member i-1 was found. For example, two hits for "ház" against
        /// "ház és ház" get TargetStart 0 and 7. Once a member is not found, every later member of
        /// that group gets -1 without searching.
        /// </summary>
        private void markHitsInserted(Dictionary<KeyItem, List<AutoPickInformation>> itemsDict)
        {
            int targetStart;
            int currStart;
            int len;
            AutoPickInformation ap;
            AutoPickInformation previous = null;

            foreach (KeyValuePair<KeyItem, List<AutoPickInformation>> kvp in itemsDict)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    // If the previous member's TargetStart is not below this length, the next
                    // search starts again from 0.
                    len = targetSegment.FinalText.Length;
                    ap = kvp.Value[i];
                    previous = (i > 0) ? kvp.Value[i - 1] : null;

                    if ((previous != null) && (previous.TargetStart > -1) && (len > previous.TargetStart))
                        currStart = previous.TargetStart + 1;
                    else
                        if (previous != null && previous.TargetStart == -1)
                        {
                            // IsInserted stays false from reFillInserted on this path.
                            ap.TargetStart = -1;
                            continue;
                        }
                        else
                            currStart = 0;

                    bool exit = false;
                    // The loop retries from one past each rejected match until a match is accepted
                    // or FindInSegment returns -1.
                    targetStart = -1;
                    while (!exit)
                    {
                        // Matching ignores case ordinally and works on the target's text including
                        // tag markers.
                        targetStart = FindInSegment(targetSegment, kvp.Value[i].HitSegmentTarget, StringComparison.OrdinalIgnoreCase, currStart);

                        if (targetStart == -1)
                        {
                            exit = true;
                            break;
                        }
                        // A match is accepted at position 0, for tag or mixed hit types, for a
                        // nonspacing target language, or when the preceding character is not a
                        // letter or digit; only the preceding character is checked. Example: "ház"
                        // in "családház ház" is first found at 6 after 'd', rejected, then found
                        // at 10 after a space and accepted.
                        if (targetStart <= 0 ||
                            kvp.Value[i].HitType == APHitType.TagHit ||
                            kvp.Value[i].HitType == APHitType.MixedWithText ||
                            kvp.Value[i].HitType == APHitType.MixedTagsOnly ||
                            LanguageData.IsNonspacingSource(targetLanguage) ||
                            !char.IsLetterOrDigit(targetSegment[(CharIndex)(targetStart - 1)].CharValue))
                        {
                            exit = true;
                            // Compares the accepted match against hits of other groups whose
                            // target wording is longer and which already have a position. Example:
                            // "nagy ház" placed at 0 with length 8 encloses "ház" found at 5,
                            // because 0 <= 5 and 0 + 8 >= 5 + 3, so the search resumes from 6.
                            foreach (KeyValuePair<KeyItem, List<AutoPickInformation>> pair in itemsDict)
                            {
                                // A group whose target wording has no plain text is never treated
                                // as enclosing.
                                if (pair.Key.HitTargetSegment.FinalView.PlainText.Length == 0)
                                    continue;

                                if (pair.Key.HitTargetSegment.FinalView.Length > kvp.Value[i].HitSegmentTarget.FinalView.Length)
                                {
                                    if (pair.Value.Any(item => item.TargetStart != -1 &&
                                        item.TargetStart <= targetStart &&
                                        !(item.TargetStart + item.HitSegmentTarget.FinalView.Length < targetStart + kvp.Value[i].HitSegmentTarget.FinalView.Length)))
                                    {
                                        // ha van olyan ami "nagyobb" és tartalmazza, akkor a kurrens szó keresését addig toljuk amíg "mezőn" tud belül elhelyezkedni (különben lesz az insertált másik szón belül is!)
                                        currStart = targetStart + 1;
                                        // Resets exit so the outer while loop searches again from
                                        // the new currStart.
                                        exit = false;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                            currStart = targetStart + 1;
                    }
                    // IsInserted is true exactly when an accepted position was found.
                    ap.IsInserted = targetStart > -1;
                    kvp.Value[i].TargetStart = targetStart;
                }

            }
        }

        private List<InlineTag> getTagSequenceFromTargetPos(int targetPos)
        {
            List<InlineTag> res = new List<InlineTag>();
            if (!targetSegment.FinalText[targetPos].IsMarker)
                return res;

            int tagIndex = -1;
            for (int i = 0; i < targetPos; ++i)
            {
                if (targetSegment.FinalText[i].IsInlineTag)
                    tagIndex++;
            }

            for (int i = targetPos; targetSegment.FinalText[i].IsMarker; ++i)
            {
                if (targetSegment.FinalText[i].IsInlineTag)
                {
                    tagIndex++;
                    res.Add(targetSegment.FinalITags[tagIndex]);
                }
                else
                    if (targetSegment.FinalText[i].IsStructuralTag)
                        res.Add(null);
            }

            return res;
        }

        private bool compareTagSequences(List<InlineTag> s1, List<InlineTag> s2)
        {
            if ((s1 == null) && (s2 == null))
                return true;
            if ((s1 == null) && (s2 != null))
                return false;
            if ((s1 != null) && (s2 == null))
                return false;

            if (s1.Count != s2.Count)
                return false;

            for (int i = 0; i < s1.Count; ++i)
            {
                if (s1[i] == null && s2[i] != null)
                    return false;
                if (s1[i] != null && s2[i] == null)
                    return false;
                if (!InlineTag.Equals(s1[i], s2[i], InlineTag.AttributeComparisonLevel.AllAttributes))
                    return false;
            }

            return true;
        }

        private void markHitsInserted_original(Dictionary<FormattedString, List<AutoPickInformation>> itemsDict)
        {
            int targetStart;
            int currStart;
            int len;
            AutoPickInformation ap;
            AutoPickInformation previous = null;

            foreach (KeyValuePair<FormattedString, List<AutoPickInformation>> kvp in itemsDict)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {

                    len = targetSegment.FinalView.PlainText.Length;
                    ap = kvp.Value[i];

                    previous = i > 0 ? kvp.Value[i - 1] : null;

                    if ((previous != null) && (previous.TargetStart > -1) && (len > previous.TargetStart))
                        currStart = previous.TargetStart + 1;
                    else
                        if (previous != null && previous.TargetStart == -1)
                        {
                            ap.TargetStart = -1;
                            continue;
                        }
                        else
                            currStart = 0;

                    targetStart = FindInSegment(targetSegment, kvp.Value[i].HitSegmentTarget, StringComparison.OrdinalIgnoreCase, currStart);

                    ap.IsInserted = targetStart > -1;
                    kvp.Value[i].TargetStart = targetStart;
                }

            }
        }

        /// <summary>
        /// Marks every hit that shares a source start with an inserted hit as inserted too. Because
        /// the list is sorted by source start, such hits are adjacent: the inner loop walks back
        /// over earlier ones, and hitStart carries the start forward to later ones. Example: starts
        /// [5, 5, 5, 9] with only index 1 inserted marks index 0 by the back walk and index 2
        /// through hitStart, and leaves index 3 unchanged.
        /// </summary>
        private void markSynonyms()
        {
            CharIndex hitStart = CharIndex.Invalid;
            for (int i = 0; i < apData.Count; i++)
            {
                if (apData[i].IsInserted)
                {
                    hitStart = apData[i].SourceRange.Start;
                    for (int j = i - 1; j >= 0 && (apData[j].SourceRange.Start == hitStart); j--)
                    {
                        apData[j].IsInserted = true;
                    }
                }
                else
                    if (apData[i].SourceRange.Start == hitStart)
                        apData[i].IsInserted = true;
            }
        }

        private void markSynonyms(AutoPickInformation item)
        {
            CharIndex hitStart = item.SourceRange.Start;
            for (int i = 0; i < apData.Count; i++)
            {
                if (apData[i].SourceRange.Start == hitStart)
                    apData[i].IsInserted = true;
            }
        }

        /// <summary>
        /// Takes the hit with the greatest TargetStart strictly before caretPos as the starting
        /// point, using the first index on ties and index 0 when no hit qualifies. It then returns
        /// the first non-inserted hit from there on, falls back to the first non-inserted hit
        /// anywhere, and finally to 0. Example: TargetStart [-1, 3, 10, 15] with caretPos 12 starts
        /// the scan at index 2, since previous begins at -1 and 15 is not below 12.
        /// </summary>
        public int GetNextComingItemIndex(int caretPos, bool searchInAllItems)
        {
            int current;
            int previous = -1;
            int previousIndex = 0;
            for (current = 0; current < apData.Count; current++)
            {
                if (apData[current].TargetStart > previous && apData[current].TargetStart < caretPos)
                {
                    previousIndex = current;
                    previous = apData[current].TargetStart;
                }
            }
            if (previousIndex == apData.Count) 
                previousIndex = 0;

            int res;
            if ((current = apData.FindIndex(previousIndex, item => item.IsInserted == false)) > -1)
                res = current;
            else
                if ((current = apData.FindIndex(item => item.IsInserted == false)) > -1)
                    res = current;
                else
                    res = 0;

            // With searchInAllItems false, the index is re-expressed among non-inserted hits. This
            // needs a non-empty list, because mapIndexAllInserted throws when the index is not
            // below Count.
            if (searchInAllItems)
                return res;

            return mapIndexAllInserted(res);
        }

        /// <summary>
        /// Subtracts the number of inserted hits up to and including the given index, which gives
        /// the position of a non-inserted hit among the non-inserted hits only. Example: flags
        /// [true, false, true, false] with index 3 gives 3 - 2 = 1.
        /// </summary>
        private int mapIndexAllInserted(int ixInAllItems)
        {
            int res = ixInAllItems;
            if (ixInAllItems >= apData.Count) 
                throw new InvalidOperationException("The parameter value is larger than the number of elements.");

            for (int i = 0; i <= ixInAllItems; i++)
            {
                if (apData[i].IsInserted)
                    res--;
            }
            // A negative result, such as index 0 pointing at an inserted hit (0 - 1 = -1), is
            // clamped to 0.
            if (res >= 0) 
                return res;
            return 0;
        }

        private void removeInsertedItems()
        {
            for (int i = apData.Count - 1; i >= 0; i--)
            {
                if (apData[i].IsInserted)
                    apData.RemoveAt(i);
            }
        }

        /// <summary>
        /// Removes hits whose FamilyStart is listed. With removeNormals true it removes every type
        /// except MixedTagsOnly and MixedWithText; with false it removes only those two mixed
        /// types.
        /// </summary>
        private void removeEnemyFamilies(List<CharIndex> familiesToBeRemoved, bool removeNormals /* vs removeTagsOnly*/)
        {
            if (apData == null || apData.Count == 0)
                return;

            if (familiesToBeRemoved == null || familiesToBeRemoved.Count == 0)
                return;

            // Changes the caller's list. Every caller in this class passes a fresh ToList copy, so
            // hits whose FamilyStart is CharIndex.Invalid cannot be removed by this call.
            if (familiesToBeRemoved.Contains(CharIndex.Invalid))
                familiesToBeRemoved.Remove(CharIndex.Invalid);

            if(removeNormals)
                apData.RemoveAll(item => item.HitType != APHitType.MixedTagsOnly && item.HitType != APHitType.MixedWithText && familiesToBeRemoved.Contains(item.FamilyStart));
            else
                apData.RemoveAll(item => (item.HitType == APHitType.MixedTagsOnly || item.HitType == APHitType.MixedWithText) && familiesToBeRemoved.Contains(item.FamilyStart));
        }

        /// <summary>
        /// Prunes competing members of hit families in five passes. Each pass collects the
        /// FamilyStart values of one kind of hit and removes the opposite kind from those families,
        /// working on the list the previous pass left. Only the dictionary keys are used; the
        /// stored hit is the first one that qualified for each family.
        /// </summary>
        private void killFamilies()
        {
            if (apData == null || apData.Count == 0) 
                return;

            // azoknak a számomra megfelelő family start indexeknek a listája, amelyek a rájuk detektált szavakat megtartandók
            Dictionary<CharIndex, AutoPickInformation> proper;

            ////// 1.
            //// A keresztezett szavas esetek kezelése

            proper = new Dictionary<CharIndex, AutoPickInformation>();

            // Pass 1: families with an inserted MixedWithText hit lose all their non-mixed hits,
            // including TagHit ones.
            foreach (AutoPickInformation ap in apData)
            {
                if (ap.FamilyStart != -1 && ap.HitType == APHitType.MixedWithText && ap.IsInserted && !proper.ContainsKey(ap.FamilyStart))
                    proper.Add(ap.FamilyStart, ap);
            }
            removeEnemyFamilies(proper.Keys.ToList(), true);

            ////// 2.
            //// A keresztezetlen szavas esetek kezelése

            proper.Clear();

            // Pass 2: families with an inserted hit of a type other than TagHit, MixedTagsOnly and
            // MixedWithText lose their MixedTagsOnly and MixedWithText hits.
            foreach (AutoPickInformation ap in apData)
            {
                if (ap.FamilyStart != -1 && 
                    ap.HitType != APHitType.TagHit &&
                    ap.HitType != APHitType.MixedTagsOnly &&
                    ap.HitType != APHitType.MixedWithText &&
                    ap.IsInserted && ap.FamilyStart != -1 && !proper.ContainsKey(ap.FamilyStart))
                    proper.Add(ap.FamilyStart, ap);
            }
            removeEnemyFamilies(proper.Keys.ToList(), false);

            ////// 3.
            //// Tag/tag-as esetek kezelése

            proper.Clear();

            // Pass 3: families with an inserted MixedTagsOnly hit lose their non-mixed hits.
            foreach (AutoPickInformation ap in apData)
            {
                if (ap.FamilyStart != -1 && ap.HitType == APHitType.MixedTagsOnly && ap.IsInserted && !proper.ContainsKey(ap.FamilyStart))
                    proper.Add(ap.FamilyStart, ap);
            }
            removeEnemyFamilies(proper.Keys.ToList(), true);

            ////// 4.
            //// (formázatlan/pure) tag esetek kezelése

            proper.Clear();

            // Pass 4: families with an inserted TagHit lose their mixed hits.
            foreach (AutoPickInformation ap in apData)
            {
                if (ap.FamilyStart != -1 && ap.HitType == APHitType.TagHit && ap.IsInserted && !proper.ContainsKey(ap.FamilyStart))
                    proper.Add(ap.FamilyStart, ap);
            }
            removeEnemyFamilies(proper.Keys.ToList(), false);

            ////// 5.
            //// Nem insertált tag/szavas (az előbbieknek a nem beszúrt párjaik) esetek kezelése

            proper.Clear();

            // Pass 5: families that still hold a mixed hit which was not found in the target lose
            // their non-mixed hits.
            foreach (AutoPickInformation ap in apData)
            {
                if (ap.FamilyStart != -1)
                {
                    if (ap.HitType == APHitType.MixedWithText || ap.HitType == APHitType.MixedTagsOnly)
                    {
                        if (!ap.IsInserted && !proper.ContainsKey(ap.FamilyStart))
                            proper.Add(ap.FamilyStart, ap);
                    }
                }
            }

            removeEnemyFamilies(proper.Keys.ToList(), true);
        }

        private int findTagsInSegment(Segment target, Segment word, int start = 0)
        {
            bool equal = true;
            int k = 0; // target szegmens tag indexére
            int f = 0; // keresett szó tag indexére
            if (word.FinalText.Length == 0)
                return -1;

            if (word.FinalView.NumberOfInlineTags > target.FinalView.NumberOfInlineTags)
                return -1;

            if (word.FinalView.NumberOfStructuralTags > target.FinalView.NumberOfStructuralTags)
                return -1;

            // tag indexének kiindulási pontja
            for (int j = 0; j < start; j++)
            {
                if (target.FinalText[j].IsInlineTag)
                    k++;
            }

            int round = k;

            if (word.FinalText.Length == 1)
            {
                // a keresett tag pontos helyét nem ismerjük, ezért tag
                // sequenciákat (melyek közös nevezője a szegmensben megtalált sequencia-részlet)
                // külön nem vizsgáljuk
                
                for (int i = start; i < target.FinalText.Length && (target.FinalITags.Length == 0 || k < target.FinalITags.Length); i++)
                {
                    if (target.FinalText[i].IsInlineTag && word.FinalText[0].IsInlineTag)
                    {
                        if (InlineTag.Equals(target.FinalITags[k], word.FinalITags[0], InlineTag.AttributeComparisonLevel.AllAttributes) && shouldMarkAsInserted(word, i))
                            return i;
                        k++;
                    }
                    else
                        if (target.FinalText[i].CharValue == word.FinalView[0].CharValue ||
                        target.FinalText[i].Flags == word.FinalView[0].Flags)
                            return i;
                }
                return -1;
            }

            f = 0;
            for (int i = start; i < target.FinalText.Length - word.FinalText.Length + 1; i++)
            {
                equal = true;
                f = 0;
                k = round;

                // a tagek az indexelést felboríthatják, mivel szövegként nem jelennek meg; kivéve az 1 betű/tag
               
                if (target.FinalText[i].IsInlineTag)
                    round++;
                int j = 0;

                while (i + j < target.FinalText.Length && j < word.FinalText.Length && equal)
                {                  
                    // Az 1 elemű tagekre vonatkozó szabály itt majd máshová került
                   
                    if (target.FinalText[i + j].IsInlineTag && word.FinalView[j].IsInlineTag)
                    {
                        if (!InlineTag.Equals(target.FinalITags[k], word.FinalITags[f], InlineTag.AttributeComparisonLevel.AllAttributes))
                            equal = false;

                        k++;
                        f++;
                    }
                    else
                    // ha írásjel - ha tag: akkor a szófelismerés innentől lehet gyanus
                    if (target.FinalText[i + j].CharValue != word.FinalView[j].CharValue ||
                        target.FinalText[i + j].Flags != word.FinalView[j].Flags)
                        equal = false;
                    j++;
                }
                if (j == word.FinalText.Length && equal)
                    if (shouldMarkAsInserted(word, i))
                        return i;
            }
            return -1;
        }

        private bool shouldMarkAsInserted(Segment word, int position)
        {
            foreach (AutoPickInformation hit in apData)
            {
                if (hit.IsInserted)
                {
                    if (hit.HitType == APHitType.MixedTagsOnly
                        || hit.HitType == APHitType.MixedWithText
                        || hit.HitType == APHitType.TagHit)
                    {
                        if (word.FinalView.Length == 1 && position >= hit.TargetStart && position < (hit.TargetStart + hit.HitSegmentTarget.FinalView.Length))
                            return false;

                        if (word.FinalView.Length != 1)
                        {
                            if (hit.HitType != APHitType.MixedWithText && word.FinalView.Length <= hit.HitSegmentTarget.FinalView.Length && (position >= hit.TargetStart && position < (hit.TargetStart + hit.HitSegmentTarget.FinalView.Length)))
                                return false;

                            if (hit.HitType == APHitType.MixedWithText && (position >= hit.TargetStart && position < (hit.TargetStart + hit.HitSegmentTarget.FinalView.Length)))
                                return false;

                            if (hit.HitType == APHitType.MixedWithText && ((position + word.FinalView.Length >= hit.TargetStart) && (position + word.FinalView.Length < (hit.TargetStart + hit.HitSegmentTarget.FinalView.Length))))
                                return false;

                            if (hit.HitType == APHitType.MixedWithText && (hit.TargetStart + hit.HitSegmentTarget.FinalView.Length >= position && (hit.TargetStart + hit.HitSegmentTarget.FinalView.Length < position + word.FinalView.Length)))
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        private void reFillInserted()
        {
            foreach (AutoPickInformation ap in apData)
            {
                // -1 is the "not found" position that the search and navigation code tests for.
                ap.TargetStart = -1;
                ap.IsInserted = false;
            }
        }

        /// <summary>
        /// Orders null first, then by ascending SourceRange.Start. For equal starts where ap1 is a
        /// TBHit, compareTBHits decides; every other tie returns 0.
        /// </summary>
        private int compareItems(AutoPickInformation ap1, AutoPickInformation ap2)
        {
            if (ap1 == null && ap2 == null)
                return 0;
            if (ap1 == null && ap2 != null)
                return -1;
            if (ap1 != null && ap2 == null)
                return 1;

            if (ap1.SourceRange.Start < ap2.SourceRange.Start)
                return -1;

            if (ap1.SourceRange.Start > ap2.SourceRange.Start)
                return 1;

            // ha ideáig eljutottak a vezérlésest, akkor a source side-os pozíciók ugyanott vannak, hosszuk, meg formátummal jelölt pozíciók majd eldöntik, hogy mely hit melyik helyen "mit képes" (mint helyettesítésben)

            if (orderTBHitsPrimarilyByRank && ap1.HitType == APHitType.TBHit)
            {
                int res = compareTBHits(ap1, ap2);
                if (res != 0)
                    return res;
            }
            if (!orderTBHitsPrimarilyByRank && ap1.HitType == APHitType.TBHit)
            {
                int res = compareTBHits(ap1, ap2);
                if (res != 0)
                    return res;
            }

            return 0;
        }

        /// <summary>
        /// Orders TB hits by ascending TBRank, then by descending MetaValue. Example: equal ranks
        /// with MetaValue 5 and 3 return -1, so the hit with 5 comes first.
        /// </summary>
        private int compareTBHits(AutoPickInformation h1, AutoPickInformation h2)
        {
            if (h1 == null && h2 == null)
                return 0;
            if (h1 == null && h2 != null)
                return -1;
            if (h1 != null && h2 == null)
                return 1;

            // A pair that is not two TB hits compares equal, so ranking applies only between TB
            // hits.
            if (h1.HitType != APHitType.TBHit || h2.HitType != APHitType.TBHit)
                return 0;

            if (h1.TBRank < h2.TBRank)
                return -1;

            if (h1.TBRank > h2.TBRank)
                return 1;

            if (h1.MetaValue > h2.MetaValue)
                return -1;

            if (h1.MetaValue < h2.MetaValue)
                return 1;

            return 0;
        }

        /// <summary>
        /// Returns a new list holding the same element references in the same order; null in gives
        /// null out, and empty in gives a new empty list.
        /// </summary>
        private List<T> shallowCopyList<T>(List<T> list)
        {
            if (list == null)
                return null;
            List<T> res = new List<T>();

            if (list.Count == 0)
                return res;

            foreach (T item in list)
            {
                res.Add(item);
            }

            return res;
        }

        /// <summary>
        /// Talált pozíciót ad-vissza (ha nem találja, akkor (-1)-et), tag/mezőhelyzeteket figyelembe véve követi tovább a szóban lévő tagrészletezést (és nem a szegmenssel megegyező tageket kell keresni (pl. &lt;em&gt;&lt;u&gt;&lt;em&gt;))
        /// </summary>
        public int FindInSegment(Segment segment, Segment phrase,
            StringComparison comparison, int start)
        {
            // input sanity checks
            if ((object)segment == null || object.Equals(segment, Segment.Empty))
                return -1;
            if ((object)phrase == null || object.Equals(phrase, Segment.Empty))
                return -1;

            // quick abort if the string can't be contained at all
            if (phrase.FinalView.Length > segment.FinalView.Length)
                return -1;

            // A phrase that needs more inline or structural tags than the segment has cannot
            // match.
            if (phrase.FinalView.NumberOfInlineTags > segment.FinalView.NumberOfInlineTags)
                return -1;

            if (phrase.FinalView.NumberOfStructuralTags > segment.FinalView.NumberOfStructuralTags)
                return -1;


            int i = 0;
            // The text search runs on FinalTextWithTags from start with the caller's comparison.
            // Each text match is then checked marker by marker.
            i = segment.FinalTextWithTags().IndexOf(
                phrase.FinalTextWithTags(), start, comparison);

            while (i != -1)
            {
                // we have text match, even if not the tags
                if (phrase.FinalView.NumberOfTags == 0)
                    return i;

                // eqCnt walks the segment's FinalView from the match position, in step with j
                // across the phrase.
                int eqCnt = i;
                // compare the tags then
                int j;
                for (j = 0; j < phrase.FinalView.Length; j++)
                {
                    // Only marker positions are checked here; plain characters were already
                    // matched by IndexOf.
                    if (phrase.FinalView[j].IsMarker)
                    {
                        // if one is tag and other is not
                        if (phrase.FinalView[j].IsInlineTag != segment.FinalView[eqCnt].IsInlineTag)
                            return -1;
                        // A difference in marker kind ends the whole search with -1, whereas
                        // unequal inline tags only break out and try the next text match.
                        if (phrase.FinalView[j].IsStructuralTag != segment.FinalView[eqCnt].IsStructuralTag)
                            return -1;

                        // if the tags are tags, they should also be compared
                        if (phrase.FinalView[j].IsInlineTag)
                        {
                            InlineTag firstTag = segment.FinalView.GetInlineTagAtPos(eqCnt);
                            InlineTag secondTag = phrase.FinalView.GetInlineTagAtPos(j);

                            // The tags must agree in all attributes.
                            if (!InlineTag.Equals(
                                firstTag, secondTag, InlineTag.AttributeComparisonLevel.AllAttributes))
                                break;
                        }
                    }
                    eqCnt++;
                }

                // on success
                if (j == phrase.FinalView.Length)
                    return i;

                // on failure, we continue searching
                i = segment.FinalTextWithTags().IndexOf(
                    phrase.FinalTextWithTags(), i + 1, comparison);
            }
            // Reached only after IndexOf finds no further match, so i is -1 here.
            return i;
        }

        /// <summary>
        /// Unmarks any found hit that lies wholly inside a strictly longer found hit. Example:
        /// "ház" at 5 with length 3 inside "nagy ház" at 0 with length 8 gets TargetStart -1 and
        /// IsInserted false. Equal-length hits at the same span keep each other, because the length
        /// test is strict.
        /// </summary>
        private void markHitsAsNotInserted()
        {
            int curlength;
            // The candidate list is taken once up front, so hits unmarked during the loop remain
            // in it.
            List<AutoPickInformation> itemsList = apData.FindAll(ap => ap.IsInserted == true);
            foreach (AutoPickInformation current in itemsList)
            {
                curlength = current.HitSegmentTarget.FinalView.Length;
                if (itemsList.Any(api => current != api &&
                    current.TargetStart >= api.TargetStart && 
                    ((current.TargetStart + curlength) <= (api.TargetStart + api.HitSegmentTarget.FinalView.Length)) &&
                    curlength < api.HitSegmentTarget.FinalView.Length))
                {
                    current.TargetStart = -1;
                    current.IsInserted = false;
                }
            }
        }

        private int findWordInSegment_naive1(string text, string word, int start = 0)
        {
            return text.IndexOf(word, start, StringComparison.Ordinal);
        }

        /// <summary>
        /// Dictionary key for grouping hits: equality goes through
        /// SegmentEqualityComparerFactory.AutoPickSource, while the hash comes from the segment's
        /// own GetHashCode.
        /// </summary>
        private class KeyItem
        {
            /// <summary>
            /// Exact format CORRECT (unchanged) from target side
            /// </summary>
            public Segment HitTargetSegment;

            public KeyItem(Segment hitTargetSegment)
            {
                this.HitTargetSegment = hitTargetSegment;
            }

            public override int GetHashCode()
            {
                return HitTargetSegment.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return SegmentEqualityComparerFactory.AutoPickSource.Equals(this.HitTargetSegment, ((KeyItem)obj).HitTargetSegment);
            }

            public static bool Equals(KeyItem item1, KeyItem item2)
            {
                return SegmentEqualityComparerFactory.AutoPickSource.Equals(item1.HitTargetSegment, item2.HitTargetSegment);
            }

        }

    }
}
