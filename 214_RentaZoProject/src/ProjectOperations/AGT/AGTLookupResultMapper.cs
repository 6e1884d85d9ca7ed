/*
 * Reconciles the inline tags of a fuzzy hit's source and target so both sides carry the same tags.
 * Each source tag is paired with the first equal target tag that is not yet paired. If any tag on
 * a side stays unpaired, that side is rebuilt without its unpaired inline tags, keeping text,
 * formatting flags and structural tags. The match rate is passed through unchanged.
 */
using RentaZo.CoreStructures;
using System;
using System.Linq;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Manipulates with lookup result.
    /// </summary>
    internal class AGTLookupResultMapper
    {
        /// <summary>
        /// Gets translation pair with reordered ITags in a mach score range to have synchronized ordering of ITags on both sides if possible.
        /// </summary>
        public static SanitationTranslationPairs SanitizeInlineTagsInTranslationPairs(
            Segment sourceSegment,
            Segment targetSegment,
            int matchRate)
        {
            if (sourceSegment is null)
                throw new ArgumentNullException(nameof(sourceSegment));

            // A hit without a target is returned as it is, with no tag reconciliation.
            if (targetSegment is null)
                return new SanitationTranslationPairs(sourceSegment, targetSegment, matchRate);

            bool[] sourceITagMapping = new bool[sourceSegment.ITags.Length];
            bool[] targetITagMapping = new bool[targetSegment.ITags.Length];

            // Pairing is one-to-one and in source order. For example, source tags [A, B] and
            // target tags [B, C] pair B with target 0, so A is dropped from the source and C from
            // the target.
            for (int i = 0; i < sourceSegment.ITags.Length; i++)
            {
                InlineTag sourceTag = sourceSegment.ITags[i];
                if (sourceTag == null)
                    continue;

                int targetIndex = -1;
                for (int j = 0; j < targetSegment.ITags.Length; j++)
                {
                    InlineTag targetTag = targetSegment.ITags[j];
                    // Skipping target tags that are already paired makes duplicates match once
                    // each: source [A, A] with target [A] keeps one A and drops the second source
                    // A.
                    if (targetITagMapping[j] || targetTag == null || !targetTag.Equals(sourceTag))
                        continue;

                    targetIndex = j;
                    break;
                }

                if (targetIndex >= 0)
                {
                    sourceITagMapping[i] = true;
                    targetITagMapping[targetIndex] = true;
                }
            }

            // Removes tags if their mapping is set to false (other engines do not work with each inline tags).
            bool isAllSourceInlineTagsMapped = sourceITagMapping.All(index => index);
            bool isAllTargetInlineTagsMapped = targetITagMapping.All(index => index);
            if (isAllSourceInlineTagsMapped && isAllTargetInlineTagsMapped)
                return new SanitationTranslationPairs(sourceSegment, targetSegment, matchRate);

            Segment source = isAllSourceInlineTagsMapped
                ? sourceSegment
                : RebuildSegmentWithMappedTags(sourceSegment, sourceITagMapping);

            Segment target = isAllTargetInlineTagsMapped
                ? targetSegment
                : RebuildSegmentWithMappedTags(targetSegment, targetITagMapping);

            return new SanitationTranslationPairs(source, target, matchRate);
        }

        /// <summary>
        /// Rebuild segments based on given mapping, sets false to the index if you want to remove the tag for that given index.
        /// </summary>
        static Segment RebuildSegmentWithMappedTags(Segment segment, bool[] mapping)
        {
            if (segment is null)
                throw new ArgumentNullException(nameof(segment));

            if (mapping is null)
                throw new ArgumentNullException(nameof(mapping));

            // A shorter mapping would be indexed past its end by the inline-tag counter below.
            if (mapping.Length < segment.ITags.Length)
                throw new ArgumentException("Mapping array length is less than the number of ITags.", nameof(mapping));

            SegmentBuilder builder = new SegmentBuilder();
            int inlineTagsCounter = 0;

            for (int i = 0; i < segment.FinalView.Length; i++)
            {
                FormattedChar formattedChar = segment.FinalView[i];
                if (formattedChar.IsMarker == false)
                {
                    builder.AppendChar(
                        formattedChar.CharValue,
                        formattedChar.Flags);
                    continue;
                }

                if (formattedChar.IsStructuralTag)
                {
                    builder.AppendStructuralTag();
                    continue;
                }

                // Markers that are neither structural nor inline tags are left out of the rebuilt
                // segment.
                if (!formattedChar.IsInlineTag)
                    continue;

                // The counter gives each inline tag its ordinal position in FinalView, which is
                // used as its index into the mapping; it advances for kept and dropped tags alike.
                if (mapping[inlineTagsCounter])
                {
                    InlineTag inlineTag = segment.FinalView.GetInlineTagAtPos(i);
                    builder.AppendInlineTag(inlineTag);
                }

                inlineTagsCounter++;
            }

            return builder.ToSegment();
        }
    }
}
