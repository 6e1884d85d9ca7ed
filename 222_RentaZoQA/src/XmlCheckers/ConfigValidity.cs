/*
 * Checks every inline tag in a unit's target against the tag definitions attached to the unit. A
 * tag with no definition is problem 7, a missing required attribute is problem 1, and an attribute
 * whose translatability flags disagree with its definition is problem 9. Units taken from TM are
 * not checked. For each tag the definition is found by name and the tag's index among the
 * segment's final text elements is computed. The two attribute checks then run, passing that index
 * and the segment hash to the recorder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using System.Runtime.InteropServices;

namespace RentaZo.QA.XmlCheckers
{
    class ConfigValidity : QACheckerBase
    {
        public ConfigValidity(ProblemNameRegistry reg)
            : base()
        {
            reg.Add(1, QADefaultSeverity.Error_Fixed);
            reg.Add(7, QADefaultSeverity.Error_Fixed);
            reg.Add(9, QADefaultSeverity.Error_Fixed);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return true;
        }


        /// <summary>
        /// Only opening and no-pair tags are checked; closing tags return at once. Each attribute
        /// the definition marks as required must appear by name on the tag, and each absent one
        /// adds a separate problem 1 error naming the tag and the attribute.
        /// </summary>
        private void doCheckRequiredAttributes(InlineTag thisITag, int combinedTagPos, TagDefinitionElement referenceTag, ErrorWarningRecorder ewr, Guid segmentId, int segmentHash, Segment segment)
        {
            if (thisITag.TagType != InlineTagTypes.Opening &&
                thisITag.TagType != InlineTagTypes.NoPair)
            {
                return;
            }

            List<string> attrnames = referenceTag.GetAttributeNames();
            for (int i = 0; i < attrnames.Count; ++i)
            {
                TagDefinitionAttribute aktatt = referenceTag.GetAttribute(attrnames[i], false);
                if (aktatt.Required)
                {
                    // A tag with no attribute list counts as lacking every required attribute.
                    bool found = thisITag.Attributes == null ? false : thisITag.Attributes.Any(a => a.Name == aktatt.Name);
                    if (!found)
                    {
                        ewr.AddErrorUsingFinalPosition(segment, 1, 8, 
                            new string[2] { thisITag.Name, aktatt.Name }, 
                            false, combinedTagPos, 1, segmentHash, false, null, true, false);
                    }
                }
            }
        }


        /// <summary>
        /// Only attributes the definition knows are judged; unknown attribute names are passed
        /// over. A translatable definition needs at least one of the two translatability flags set,
        /// and a non-translatable one needs both clear; either mismatch adds problem 9.
        /// </summary>
        private void doCheckTranslatableAttributes(InlineTag thisITag, int combinedTagPos, TagDefinitionElement referenceTag, ErrorWarningRecorder ewr, int segmentHash, Segment segment)
        {
            if (thisITag.Attributes == null)
                return;

            foreach (AttrValPair aktattval in thisITag.Attributes)
            {
                TagDefinitionAttribute refatt = referenceTag.GetAttribute(aktattval.Name, false);
                if (refatt != null)
                {
                    // this attribute is a defined attribute for the thet inline tag
                    if (refatt.Translatable)
                    {
                        // the definition says this should be translatable
                        // however neither in-row, not in-different-rows translatability is set: it is an error
                        if (!aktattval.IsSeparateRowTranslatable && !aktattval.IsSelfContainedTranslatable)
                        {
                            ewr.AddErrorUsingFinalPosition(segment, 9, 8,
                                new string[2] { aktattval.Name, thisITag.Name }, false, 
                                combinedTagPos, 1, segmentHash, false, null, true, false);
                        }
                    }
                    else
                    {
                        // the definition says hat should be non-ranslatable,
                        // however translatability is set on the attribute.
                        if (aktattval.IsSeparateRowTranslatable || aktattval.IsSelfContainedTranslatable)
                        {
                            ewr.AddErrorUsingFinalPosition(segment, 9, 8,
                                new string[2] { aktattval.Name, thisITag.Name }, false,
                                combinedTagPos, 1, segmentHash, false, null, true, false);
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Walks the final text while counting inline-tag elements, relying on the nth inline-tag
        /// element matching FinalITags[n]. It returns the text index of the first tag equal to the
        /// given tag, with attributes and content compared, or -1 if none is equal. Example: with
        /// tag elements at indices 1 and 3 and tags [&lt;b&gt;, &lt;/b&gt;], looking up &lt;/b&gt;
        /// skips index 1 and returns 3.
        /// </summary>
        private static int getCombinedTagPos(Segment seg, InlineTag tag)
        {
            for (int ft=0, nft=0; ft<seg.FinalText.Length && nft<seg.FinalITags.Length; ++ft)
            {
                if (seg.FinalText[ft].IsInlineTag)
                {
                    if (InlineTag.Equals(seg.FinalITags[nft], tag, InlineTag.AttributeComparisonLevel.WithAttributesIncludingTextualContent))
                        return ft;
                    ++nft;
                }
            }
            return -1;
        }

        

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            if (unit.UnitSource == RentaZo.QA.CheckableUnit.UnitSources.TM)
                return;

            Segment source = unit.Source;
            Segment target = unit.Target;
            QAConfigurations config = ie.Config;

            for (int i=0; i < target.FinalITags.Length; ++i)
            {
                InlineTag thisITag = target.FinalITags[i];

                // Null entries and the two mq:rxt tag names are exempt from the definition checks.
                if (thisITag == null || thisITag.Name == "mq:rxt-req" || thisITag.Name == "mq:rxt")
                    continue;

                TagDefinitionElement referenceTag = null;
                // The first definition with the same name wins; a null tag list leaves
                // referenceTag null, so every tag is then reported as undefined.
                if (unit.TagList != null)
                {
                    foreach (TagDefinitionElement t in unit.TagList)
                    {
                        if (t.Name == thisITag.Name)
                        {
                            referenceTag = t;
                            break;
                        }
                    }
                }

                int combinedTagPos = getCombinedTagPos(target, thisITag);
                int segmentHash = target.GetHashCode();
                if (referenceTag == null)
                {
                    // this inline tag not exist:  it is an error
                    ewr.AddErrorUsingFinalPosition(target, 7, 8,
                        new string[1] { thisITag.Name }, false,
                        combinedTagPos, 1, segmentHash, false, null, true, false        // "thisShouldBeFirstTag" parameter is surely false
                        );
                    continue;
                }

                doCheckRequiredAttributes(thisITag, combinedTagPos, referenceTag, ewr, unit.RowId, segmentHash, target);
                doCheckTranslatableAttributes(thisITag, combinedTagPos, referenceTag, ewr, segmentHash, target);
            }
        }
    }
}
