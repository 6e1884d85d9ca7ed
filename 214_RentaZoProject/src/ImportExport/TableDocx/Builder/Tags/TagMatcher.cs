using RentaZo.CoreStructures;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.Tags
{
    /// <summary>
    /// Maps each target inline tag to the index of its equal tag in the source, using Equals and
    /// the order in which tags occur.
    /// </summary>
    static class TagMatcher
    {
        /// <summary>
        /// The result has one entry per target tag, in target order. An entry is null where no
        /// source tag can be assigned.
        /// </summary>
        public static IReadOnlyList<int?> GetTargetTagIndicesInSource(
            IReadOnlyCollection<InlineTag> sourceTags,
            IReadOnlyCollection<InlineTag> targetTags)
        {
            /*
            ------------------------------
            Example case which we try to handle:
            ------------------------------

                Source tags:                                    Target tags:
                ------------                                    ------------
                Bold                    => idx 0                Bold                    => idx 0 TARGET
                <space>                                         <space>
                NamedPlaceholder        => idx 1                NamedPlaceholder        => idx 1 TARGET
                Tab                     => idx 2                Tab                     => idx 2 TARGET
                TextPlaceholder         => idx 3                TextPlaceholder         => idx 3 TARGET
                <space>                                         <space>
                Tab                     => idx 4                NamedPlaceholder        => idx 4 TARGET
                NamedPlaceholder        => idx 5                Bold                    => idx 5 TARGET << ??? (idx 0 somehow simply disappeared in translation)                              
                Bold                    => idx 6                Tab                     => idx 6 TARGET
                Tab                     => idx 7                NamedPlaceholder        => idx 7 TARGET
                                                                Bold                    => idx 8 TARGET << ??? (idx 6 somehow simply disappeared in translation) 
                                                                NamedPlaceholder        => idx 9 TARGET
                                                                LineBreak               => idx 10 TARGET
                                                                Tab                     => idx 11 TARGET
                                                                NamedPlaceholder        => idx 12 TARGET
                                                                Tab                     => idx 13 TARGET
                                                                Tab                     => idx 14 TARGET
                                                                Tab                     => idx 15 TARGET
                                                                Tab                     => idx 16 TARGET
                                                                Bold                    => idx 17 TARGET
                                                                TextPlaceholder         => idx 18 TARGET
                                                                NamedPlaceholder        => idx 19 TARGET
                                                                Tab                     => idx 20 TARGET
                                                                Bold                    => idx 21 TARGET
                                                                NamedPlaceholder        => idx 22 TARGET
                                                                Bold                    => idx 23 TARGET
                                                                Tab                     => idx 24 TARGET
                                                                NamedPlaceholder        => idx 25 TARGET
                                                                LineBreak               => idx 26 TARGET
                                                                Tab                     => idx 27 TARGET
                                                                NamedPlaceholder        => idx 28 TARGET
                                                                LineBreak               => idx 29 TARGET
                                                                e.g. Tab                 => idx ^^^^^^^^^^^^^
                                                                
                                                                Now we have to figure out which idx
                                                                on the left-side source tags does this
                                                                right-side tag match!!!
             */

            return targetTags.Select(targetTag => GetTargetTagIndexInSource(sourceTags, targetTags, targetTag)).ToArray();
        }

        /// <summary>
        /// When there are several equal source tags, the n-th occurrence of this tag in the target
        /// is paired with the n-th equal tag in the source.
        /// </summary>
        private static int? GetTargetTagIndexInSource(
            IReadOnlyCollection<InlineTag> sourceTags,
            IReadOnlyCollection<InlineTag> targetTags,
            InlineTag targetTag)
        {
            var matchingSourceTagsWithIdx = FindIdenticalTags(sourceTags, targetTag).ToList();

            if (matchingSourceTagsWithIdx.Count == 0)
                return null; // If there are no matched tags in the source, skip till the next translation tag

            if (matchingSourceTagsWithIdx.Count == 1)
                return matchingSourceTagsWithIdx.Single().idx;

            // Counts the equal tags in the target up to and including this one, found by
            // reference. This gives the 1-based occurrence number of the tag.
            var matchingTargetTags = FindIdenticalTags(
                                             targetTags.TakeWhile(tag => !ReferenceEquals(tag, targetTag)).Concat(new[] { targetTag }),
                                             targetTag)
                                         .ToList();

            // If the target holds more copies of the tag than the source, the extra copies get
            // null rather than reusing a source index.
            if (matchingTargetTags.Count > matchingSourceTagsWithIdx.Count)
                return null; // If there are more, skip till the next translation

            return matchingSourceTagsWithIdx[matchingTargetTags.Count - 1].idx;
        }
        private static IEnumerable<(InlineTag tag, int idx)> FindIdenticalTags(IEnumerable<InlineTag> source, InlineTag tag)
        {
            return source.Select((a, idx) => (a, idx)).Where(item => item.a.Equals(tag));
        }
    }
}
