/*
 * Compares the inline tags of a unit's target with those of its source and records structural
 * problems. As the switches allow, it checks that added and removed tags pair up (problem 10) and
 * looks for surplus target tags (15). Only when the unit carries a tag list does it then check for
 * missing required tags (4), missing tags (11), and target tags whose translatable attributes
 * match no source tag (14). The required-tag check returns the positions and tags it reported, so
 * the missing-tag check does not warn about them again. TransAttLocations holds, for each tag, its
 * translatable attribute names and where their values live.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.QA.Telemetry;
using System.Linq;

namespace RentaZo.QA.XmlCheckers
{
    internal class TargetValidity : QACheckerBase
    {
        public TargetValidity(ProblemNameRegistry reg)
            : base()
        {
            reg.Add(4, QADefaultSeverity.Error_Fixed);
            reg.Add(10, QADefaultSeverity.Warning_CanChange);
            reg.Add(11, QADefaultSeverity.Warning_CanChange);
            reg.Add(12, QADefaultSeverity.Error_Fixed);
            reg.Add(13, QADefaultSeverity.Error_Fixed);
            reg.Add(14, QADefaultSeverity.Error_Fixed);
            reg.Add(15, QADefaultSeverity.Warning_CanChange);
            reg.Add(17, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return true;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment qaEnvironment, ErrorWarningRecorder errorWarningRecorder)
        {
            Segment source = unit.Source;
            Segment target = unit.Target;
            QAConfigurations config = qaEnvironment.Config;

            if (config.Xml02002)
                CheckTargetWellFormedAgainstSource(errorWarningRecorder, source, target);

            if (config.Xml02011)
                CheckExtraTagsInTarget(unit, errorWarningRecorder, source, target);

            // Everything below needs tag definitions, so a unit without a tag list stops after the
            // two definition-free checks above.
            if (unit.TagList == null)
                return;

            List<KeyValuePair<int, InlineTag>> dict_foundMissingRequiredInlineTags = CheckRequiredInlineTagMissing(unit, errorWarningRecorder, source, target);

            if (config.Xml02011)
               CheckMissingTagsInTarget(unit, errorWarningRecorder, source, target, dict_foundMissingRequiredInlineTags);

            // Both sides' tags are wrapped as TransAttLocations so that target translatable
            // attributes can be matched against source ones.
            examineTargetLocations(target.FinalITags.Select(tag => new TransAttLocations(tag)).ToList(), source.FinalITags.Select(tag => new TransAttLocations(tag)).ToList(), errorWarningRecorder, target);
        }

        /// <summary>
        /// For each source tag whose definition has RequiredType.Table, counts equal tags (name,
        /// attributes and content) on both sides. When the source has more, it adds problem 4 at
        /// the first matching source position and records that position and tag for
        /// CheckMissingTagsInTarget.
        /// </summary>
        private static List<KeyValuePair<int, InlineTag>> CheckRequiredInlineTagMissing(CheckableUnit unit, ErrorWarningRecorder errorWarningRecorder,
            Segment source, Segment target)
        {
            int hash = 0;
            List<KeyValuePair<int, InlineTag>> lineNumbers = new List<KeyValuePair<int, InlineTag>>();
            foreach (InlineTag sourceTag in source.FinalITags)
            {
                TagDefinitionElement tdef = unit.GetDefinitionForTag(sourceTag.Name);
                if (tdef != null && tdef.TagRequired == TagDefinitionElement.RequiredType.Table)
                {
                    int sourceTagCount = (from tag in source.FinalITags
                                          where InlineTag.Equals(sourceTag, tag, InlineTag.AttributeComparisonLevel.WithAttributesIncludingTextualContent)
                                          select tag).Count();
                    int targetTagCount = (from tag in target.FinalITags
                                          where InlineTag.Equals(sourceTag, tag, InlineTag.AttributeComparisonLevel.WithAttributesIncludingTextualContent)
                                          select tag).Count();
                    if (sourceTagCount > targetTagCount)
                    {
                        int combinedTagPos = getCombinedTagPos(source, sourceTag);
                        // The source hash is computed on the first error and reused for later
                        // ones.
                        if (hash == 0)
                            hash = source.GetHashCode();
                        errorWarningRecorder.AddErrorUsingFinalPosition(source, 4, 8,
                            new string[1] { sourceTag.Name }, false, combinedTagPos, 1, hash, true, null, true, false);
                        lineNumbers.Add(new KeyValuePair<int, InlineTag>(combinedTagPos, sourceTag));
                    }
                }
            }
            return lineNumbers;
        }

        /// <summary>
        /// Walks the source tags from the end, shrinking the list as it goes, so each occurrence is
        /// counted against only itself and earlier equal tags; this gives one warning per surplus
        /// occurrence. Example: with &lt;b&gt; twice in the source and once in the target, the
        /// later &lt;b&gt; sees 2 against 1 and warns, and the earlier one then sees 1 against 1
        /// and does not. Tags whose definition has RequiredType.Yes are skipped.
        /// </summary>
        private void CheckMissingTagsInTarget(CheckableUnit unit, ErrorWarningRecorder errorWarningRecorder,Segment source,
            Segment target, List<KeyValuePair<int, InlineTag>> missingInlineTags)
        {
            List<InlineTag> subtags = source.FinalITags.ToList();


            for (int i = subtags.Count - 1; i >= 0; i--)
            {
                TagDefinitionElement tdef = unit.GetDefinitionForTag(subtags[i].Name);

                if (tdef == null || tdef.TagRequired != TagDefinitionElement.RequiredType.Yes)
                {
                    int numberOfSimilarTagsInSource = countSimilarITagsInSegment(subtags[i], subtags.ToArray());
                    int numberOfSimilarTagsInTarget = countSimilarITagsInSegment(subtags[i], target.FinalITags);
                    if (numberOfSimilarTagsInSource > numberOfSimilarTagsInTarget)
                    {
                        // The position is that of the first equal source tag, the same key
                        // CheckRequiredInlineTagMissing stored, so a pair already reported there
                        // as problem 4 is not repeated here as problem 11.
                        int combinedTagPos = getCombinedTagPos(source, subtags[i]);
                        if (!missingInlineTags.Contains(new KeyValuePair<int, InlineTag>(combinedTagPos, subtags[i])))
                        {
                            errorWarningRecorder.AddWarningUsingFinalPosition(source, 11, 8,
                               new string[1] { subtags[i].Name }, true, combinedTagPos, 1, source.GetHashCode(), true, null, true, false);
                        }
                    }
                }
                subtags.RemoveAt(i);
            }
        }

        /// <summary>
        /// Works from the front of the target, comparing each tag with itself and the equal tags
        /// after it. A tag that appears twice in the target and once in the source therefore warns
        /// once, at the earlier occurrence, as problem 15. The position comes from the target's
        /// final view.
        /// </summary>
        private void CheckExtraTagsInTarget(CheckableUnit unit, ErrorWarningRecorder errorWarningRecorder, Segment source, Segment target)
        {
            List<InlineTag> targettags = new List<InlineTag>(target.FinalITags);

            while (targettags.Any())
            {
                TagDefinitionElement tdef = unit.GetDefinitionForTag(targettags[0].Name);

                if (tdef == null || tdef.TagRequired != TagDefinitionElement.RequiredType.Yes)
                {
                    var targettag = targettags[0];
                    int numberOfSimilarTagsInSource = countSimilarITagsInSegment(targettag, source.FinalITags);
                    int numberOfSimilarTagsInTarget = countSimilarITagsInSegment(targettag, targettags.ToArray());
                    if (numberOfSimilarTagsInSource < numberOfSimilarTagsInTarget)
                    {
                        int combinedTagPos = target.FinalView.GetInlineTagPosition(targettag);
                        errorWarningRecorder.AddWarningUsingFinalPosition(target, 15, 8,
                           new string[1] { targettag.Name }, true, combinedTagPos, 1, target.GetHashCode(), false, null, true, false);
                    }
                }

                targettags.RemoveAt(0);
            }
        }

        // #2002  XmlChecker 2 - An xml tag found in the target is not present in the source
        internal static void CheckTargetWellFormedAgainstSource(ErrorWarningRecorder errorWarningRecorder, Segment source, Segment target)
        {
            if (!AddedAndRemovedTagsAreInPairs(source, target))
                errorWarningRecorder.Add(10, 8, null, true, CharIndex.Invalid, 0, 0, false, null, false, false);
        }

        /// <summary>
        /// LINQ Except yields distinct elements, so repeated identical tags collapse to one entry
        /// on each side; the added list and the removed list must each pair up on their own.
        /// </summary>
        internal static bool AddedAndRemovedTagsAreInPairs(Segment source, Segment target)
        {
            //Combine lists because the exception may easily be a tag that was removed then a different tag was added, so just comparing just added and removed tags with each other would indicate no error.
            // Not perfect but will catch most problems.
            var addedTags = target.FinalITags.Except(source.FinalITags).ToList();
            var removedTags = source.FinalITags.Except(target.FinalITags).ToList();

            return TagsAreInPairs(addedTags) && TagsAreInPairs(removedTags);
        }

        /// <summary>
        /// Consumes the list recursively and mutates it. A leading closing tag fails, a leading
        /// no-pair tag is dropped, and a leading opening tag must find a same-named closing tag
        /// anywhere in the rest, after which both are removed. Example: [&lt;b&gt;, &lt;br/&gt;,
        /// &lt;/b&gt;] removes &lt;b&gt; and &lt;/b&gt;, drops &lt;br/&gt; and returns true;
        /// [&lt;/b&gt;, &lt;b&gt;] returns false at once.
        /// </summary>
        internal static bool TagsAreInPairs(List<InlineTag> tags)
        {
            if (tags.Count == 0)
                return true;

            switch (tags[0].TagType)
            {
                case InlineTagTypes.Closing:
                    return false;
                case InlineTagTypes.NoPair:
                    tags.RemoveAt(0);
                    return TagsAreInPairs(tags);
                case InlineTagTypes.Opening:
                    var secondary = tags.Where(tag => AreOpenClosePairs(tags[0], tag)).FirstOrDefault();
                    if (secondary != null)
                    {
                        tags.Remove(secondary);
                        tags.RemoveAt(0);
                        return TagsAreInPairs(tags);
                    }
                    return false;
                // Any other tag type makes the list count as unpaired.
                default:
                    return false;
            }
        }

        private static bool AreOpenClosePairs(InlineTag first, InlineTag second)
        {
            return first.Name == second.Name &&
                ((first.TagType == InlineTagTypes.Opening && second.TagType == InlineTagTypes.Closing) ||
                 (first.TagType == InlineTagTypes.Closing && second.TagType == InlineTagTypes.Opening));
        }

        /// <summary>
        /// Uses the same walk as in ConfigValidity and returns the text index of the first
        /// inline-tag element equal to tag, or -1 if none matches.
        /// </summary>
        private static int getCombinedTagPos(Segment seg, InlineTag tag)
        {
            for (int ft = 0, nft = 0; ft < seg.FinalText.Length && nft < seg.FinalITags.Length; ++ft)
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


        /// <summary>
        /// A target tag with no translatable attributes needs no match. Otherwise, some source tag
        /// with the same name must hold every one of its attribute-name-and-location pairs. The
        /// search stops at the first such source tag; if none exists, problem 14 is added at the
        /// target tag's position.
        /// </summary>
        private void examineTargetLocations(List<TransAttLocations> targetlocs, List<TransAttLocations> sourcelocs, ErrorWarningRecorder errorWarningRecorder, Segment targetSeg)
        {
            foreach (TransAttLocations targetinlinetag in targetlocs)
            {
                if (targetinlinetag.attlocs.Count != 0)
                {

                    bool foundOne = false;
                    int referenceIndex = 0;
                    for (int f = 0; f < sourcelocs.Count; f++)
                    {
                        if (targetinlinetag.IsSubsetOf(sourcelocs[f]))
                        {
                            foundOne = true;
                            referenceIndex = f;
                            break;
                        }
                    }

                    if (!foundOne)
                    {
                        errorWarningRecorder.AddErrorUsingFinalPosition(targetSeg, 14, 8,
                            new string[1] { targetinlinetag.name }, false, getCombinedTagPos(targetSeg, targetinlinetag.tag), 1, targetSeg.GetHashCode(), false, null, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the tags in the array that equal tag, with attributes and textual content
        /// compared, including the tag itself when it is present.
        /// </summary>
        private int countSimilarITagsInSegment(InlineTag tag, InlineTag[] tags)
        {
            return tags.Where(t => InlineTag.Equals(tag, t, InlineTag.AttributeComparisonLevel.WithAttributesIncludingTextualContent)).Count();
        }
    }

    /// <summary>
    /// Snapshot of one inline tag: its name, the tag itself, and one entry per translatable
    /// attribute giving the attribute name and where its value lives.
    /// </summary>
    internal class TransAttLocations
    {
        public string name;
        public List<AttLoc> attlocs;
        public InlineTag tag;

        public TransAttLocations(
            InlineTag tag
            )
        {
            this.name = tag.Name;
            this.tag = tag;

            attlocs = new List<AttLoc>();
            if (tag.Attributes != null)
            {
                foreach (AttrValPair aktattval in tag.Attributes)
                {
                    // Separate-row attributes record their value row id and self-contained ones
                    // record Guid.Empty; attributes with neither flag are left out, so only
                    // translatable attributes take part in matching.
                    if (aktattval.IsSeparateRowTranslatable)
                    {
                        this.attlocs.Add(new AttLoc() { loc = aktattval.ValueRowGuid, name = aktattval.Name });
                    }
                    else if (aktattval.IsSelfContainedTranslatable)
                    {
                        this.attlocs.Add(new AttLoc() { loc = Guid.Empty, name = aktattval.Name });
                    }
                }
            }
        }

        /// <summary>
        /// True when the names match and every entry of this tag has an entry in reference with the
        /// same attribute name and location. Extra entries in reference are allowed, and a tag with
        /// no entries is a subset of any tag with the same name.
        /// </summary>
        public bool IsSubsetOf(TransAttLocations reference)
        {
            if (this.name != reference.name)
                return false;
            for (int f = 0; f < attlocs.Count; ++f)
            {
                bool found = false;
                for (int i = 0; i < reference.attlocs.Count; ++i)
                {
                    if ((this.attlocs[f].name == reference.attlocs[i].name) && (this.attlocs[f].loc == reference.attlocs[i].loc))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }

            return true;
        }

        public struct AttLoc
        {
            public string name;
            public Guid loc;
        }
    }
}
