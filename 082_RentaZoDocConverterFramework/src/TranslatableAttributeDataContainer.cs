/*
 * Records which tag attributes are translatable and, per row index, which attribute objects are to
 * be swapped for new ones, then rebuilds rows one at a time. GetChangedRow always works on the row
 * index that FirstChangedRowIdx reports. It copies that row's source text with the queued
 * attributes replaced inside inline tags, then removes the index once all its swaps are applied.
 * The row passed in must therefore be the one at FirstChangedRowIdx, and HasChanges turns false
 * once every queued row is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    class TranslatableAttributeDataContainer
    {
        List<AttrValPair> translatableAttributes = new List<AttrValPair>();

        /// <summary>
        /// Maps a row index to the pending swaps for that row; an entry exists only while swaps are
        /// pending.
        /// </summary>
        Dictionary<int, List<AttSwapData>> transAttChanges = new Dictionary<int, List<AttSwapData>>();

        private class AttSwapData
        {
            internal AttrValPair Orig { get; private set; }
            internal AttrValPair Changed { get; private set; }

            public AttSwapData(AttrValPair orig, AttrValPair changed)
            {
                this.Orig = orig; this.Changed = changed;
            }
        }

        internal void AddTranslatableAttibute(AttrValPair attrValPair)
        {
            translatableAttributes.Add(attrValPair);
        }

        /// <summary>
        /// Uses List.Contains, so the match follows AttrValPair's Equals rather than object
        /// identity, unlike the swap matching in GetChangedRow.
        /// </summary>
        internal bool IsAttributeTranslatable(AttrValPair attrValPair)
        {
            return translatableAttributes.Contains(attrValPair);
        }

        internal void HandleAttributeTranslation(int rowid, AttrValPair origAtt, Guid? guid)
        {
            if (!transAttChanges.ContainsKey(rowid)) transAttChanges.Add(rowid, new List<AttSwapData>());
            List<AttSwapData> currList = transAttChanges[rowid];

            AttrValPair newAtt;

            // With a GUID the replacement pair carries it as its value; without one it copies the
            // original's name and value string.
            if (guid.HasValue)
                newAtt = new AttrValPair(origAtt.Name, guid.Value);
            else
                newAtt = new AttrValPair(origAtt.Name, origAtt.ValueString, true);

            currList.Add(new AttSwapData(origAtt, newAtt));
        }

        public bool HasChanges { get { return transAttChanges.Count != 0; } }

        public int FirstChangedRowIdx
        {
            get {
                if (!HasChanges) throw new ApplicationException("No changed rows left.");
                // Returns the first key the dictionary enumerates. The throw after the loop is
                // reached only if the dictionary is empty, which the check above already excludes.
                foreach (KeyValuePair<int, List<AttSwapData>> kvp in transAttChanges) return kvp.Key;
                throw new ApplicationException("No changed rows left.");
            }
        }

        internal TranslationRowImpl GetChangedRow(TranslationRowImpl rowToChange)
        {            
            List<AttSwapData> currList = transAttChanges[this.FirstChangedRowIdx];

            CoreStructures.SegmentBuilder sb = new CoreStructures.SegmentBuilder(); // 071's (Legacy's older SegmentBuilder would take the name here)

            for (int i = 0; i < rowToChange.Source.FinalText.Length; i++)
            {
                if (rowToChange.Source.FinalText[i].IsInlineTag)
                {
                    InlineTag origTag = rowToChange.Source.FinalView.GetInlineTagAtPos(i);
                    List<AttSwapData> attDataAffectedByTag = new List<AttSwapData>();
                    foreach (AttSwapData swapData in currList)
                    {
                        foreach (AttrValPair attrValPair in origTag.Attributes)
                        {
                            // Swaps match by reference, so only the very attribute object queued
                            // in HandleAttributeTranslation is replaced, not an equal copy.
                            if (System.Object.ReferenceEquals(swapData.Orig, attrValPair))
                            {
                                attDataAffectedByTag.Add(swapData);
                            }
                        }
                    }
                    if (attDataAffectedByTag.Count > 0)
                    {
                        List<AttrValPair> newAttributes = new List<AttrValPair>();
                        foreach (AttrValPair origAtt in origTag.Attributes)
                        {
                            bool found = false;
                            foreach (AttSwapData swapData in attDataAffectedByTag)
                            {
                                if (System.Object.ReferenceEquals(swapData.Orig, origAtt))
                                {
                                    found = true;
                                    newAttributes.Add(swapData.Changed);
                                    break;
                                }
                            }
                            // Attributes keep their order, and untouched ones are reused as they
                            // are.
                            if (!found) newAttributes.Add(origAtt);
                        }
                        InlineTag newTag = new InlineTag(origTag.TagType, origTag.Name, newAttributes.ToArray());
                        sb.AppendInlineTag(newTag, rowToChange.Source.FinalText[i].Flags);
                    }
                    else
                    {
                        sb.AppendInlineTag(origTag, rowToChange.Source.FinalText[i].Flags);
                    }

                    // Applied swaps leave the pending list, so whatever remains after the loop are
                    // swaps whose attribute sat in no inline tag of this row.
                    foreach (AttSwapData rmAttSwapData in attDataAffectedByTag)
                    {
                        transAttChanges[this.FirstChangedRowIdx].Remove(rmAttSwapData);
                    }
                }
                else
                {
                    // Characters that are not tags are copied with their formatting.
                    sb.AppendFormattedChar(rowToChange.Source.FinalText[i]);
                }
            }
            // Any leftover swap throws ApplicationException and leaves the row's entry in place.
            // On success the entry is removed and the next row index comes up.
            if (transAttChanges[this.FirstChangedRowIdx].Count != 0) throw new ApplicationException("Attribute changes remained after row transform.");
            transAttChanges.Remove(this.FirstChangedRowIdx);
            // Only the source is rebuilt; the target, meta data and decoration come from the given
            // row.
            TranslationRowImpl retVal = new TranslationRowImpl(sb.ToSegment(), rowToChange.Target, rowToChange.Meta, rowToChange.__Decoration);
            return retVal;
        }
    }
}
