/*
 * Warns when inline and structural tags appear in the target in a different order than in the
 * source, if the Xml02012 setting is on. CollectTags lists the source tags in order and maps each
 * target tag to a queue of its positions. IsTagOrderOK then walks the source list, consumes the
 * earliest unused target position of each tag, and fails as soon as a position is lower than the
 * previous match.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.QAInterfaces;

namespace RentaZo.QA.TagErrorCheckers
{
    internal class TagOrder : QACheckerBase
    {
        public TagOrder(ProblemNameRegistry reg)
        {
            reg.Add((int)EWRCodes.EWR_CodeTagOrder, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.Xml02012;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations config = ie.Config;
            // Repeats the test from Enabled, so nothing is checked while the setting is off,
            // whichever way this is reached.
            if (!config.Xml02012)
            {
                return;
            }
            // Fresh collections per segment, because the matching loop consumes target positions
            // from the queues.
            List<TagIndex> sourceTags = new List<TagIndex>();
            Dictionary<InlineTag, LinkedList<int>> targetDict = new Dictionary<InlineTag, LinkedList<int>>();
            var sSrc = unit.Source;
            var sTgt = unit.Target;
            int errorSourceIndex;
            int errorTargetIndex;
            // The out arguments bind by position, so errorTargetIndex gets the source tag index
            // and errorSourceIndex gets the target position of the last in-order match, where the
            // warning is placed.
            if (!IsTagOrderOK(sSrc, sTgt, sourceTags, targetDict, out errorTargetIndex, out errorSourceIndex))
            {
                ewr.AddWarningUsingFinalPosition(sTgt, (int)EWRCodes.EWR_CodeTagOrder, (int)MQString.ProblemContext.Tag, null, true, errorSourceIndex, 1, sTgt.GetHashCode());
            }
        }

        private bool IsTagOrderOK(Segment source, Segment target, List<TagIndex> sourceTags, Dictionary<InlineTag, LinkedList<int>> targetDict, out int sourceIndex, out int targetIndex)
        {
            CollectTags(source, target, sourceTags, targetDict);
            int firstPos = 0;
            int index = 0;
            // If either side has no tags, there is no order to compare.
            if (sourceTags.Count == 0 || targetDict.Count == 0)
            {
                sourceIndex = 0;
                targetIndex = 0;
                return true;
            }
            for (index = 0; index < sourceTags.Count; index++)
            {
                var tagIndex = sourceTags[index];
                // A tag absent from the target, or whose target positions are used up, takes
                // firstPos, so it can never trigger a failure.
                var firstMatchPos = targetDict.ContainsKey(tagIndex.Tag) && targetDict[tagIndex.Tag].Count > 0 ? targetDict[tagIndex.Tag].First.Value : firstPos;
                // Example: source A at 0 and B at 3, target B at 1 and A at 5. A matches 5, then B
                // matches 1 < 5, so this returns false with sourceIndex 3 and targetIndex 5.
                if (firstMatchPos < firstPos)
                {
                    sourceIndex = tagIndex.Index;
                    targetIndex = firstPos;
                    return false;
                }
                else
                {
                    // Removing the used position lets a repeated source tag match the next
                    // occurrence in the target.
                    if (targetDict.ContainsKey(tagIndex.Tag) && targetDict[tagIndex.Tag].Count > 0)
                        targetDict[tagIndex.Tag].RemoveFirst();
                    firstPos = firstMatchPos;
                }
            }
            sourceIndex = 0;
            targetIndex = 0;
            return true;
        }

        /// <summary>
        /// calculate all tags in source and in target
        /// </summary>
        private void CollectTags(Segment source, Segment target, List<TagIndex> sourceTags, Dictionary<InlineTag, LinkedList<int>> targetDict)
        {
            // One shared instance stands for every structural tag, so any structural tag matches
            // any other by the same key.
            InlineTag structTag = new InlineTag(
                              InlineTagTypes.Bpt,
                              "<",
                              new AttrValPair[] { new AttrValPair("d", "x", false) });

            for (int index = 0; index < source.FinalText.Length; index++)
            {
                if (source.FinalText[index].IsStructuralTag)
                {
                    sourceTags.Add(new TagIndex(structTag, index));
                }
                else if (source.FinalText[index].IsInlineTag)
                {
                    sourceTags.Add(new TagIndex(source.FinalView.GetInlineTagAtPos(index), index));
                }
            }

            for (int index = 0; index < target.FinalText.Length; index++)
            {
                // Only marker characters are considered in the target; a marker that is neither
                // structural nor inline is skipped.
                if (target.FinalText[index].IsMarker)
                {
                    InlineTag inlineTag;
                    if (target.FinalText[index].IsStructuralTag)
                    {
                        inlineTag = structTag;
                    }
                    else if (target.FinalText[index].IsInlineTag)
                    {
                        inlineTag = target.FinalView.GetInlineTagAtPos(index);
                    }
                    else
                    {
                        inlineTag = null;
                    }
                    if (inlineTag != null)
                    {
                        if (!targetDict.ContainsKey(inlineTag))
                        {
                            LinkedList<int> list = new LinkedList<int>();
                            list.AddLast(index);
                            targetDict.Add(inlineTag, list);
                        }
                        else
                        {
                            targetDict[inlineTag].AddLast(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a source tag with its position in the source final text.
        /// </summary>
        private class TagIndex
        {
            internal InlineTag Tag { get; set; }
            internal int Index { get; set; }

            internal TagIndex(InlineTag tag, int index)
            {
                Index = index;
                Tag = tag;
            }
        }
    }
}
