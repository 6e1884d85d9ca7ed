using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.AGTPlugin.Logic
{
    /// <summary>
    /// Splits one batch into segments answered locally and segments sent to the service, then
    /// merges the results back into the original order. An instance handles one batch:
    /// CategorizeSegments, then AddRemoteResults once, then GetAllResults.
    /// </summary>
    class BundleSplitter
    {
        /// <summary>
        /// Mapping from bundles we've received from rentaZo to translation results we'll return.
        /// Is used for non-contiguous returns. The rest of bundles are returned as contiguous block in <see cref="translated"/>.
        /// Populated only for non-translatable segments. We pass empty segment right of the bat,
        /// because we don't want to send any XML for them.
        /// </summary>
        private readonly Dictionary<int, TranslationResult> localResults
            = new Dictionary<int, TranslationResult>();

        /// <summary>
        /// List of bundles that need to be translated.
        /// </summary>
        private readonly List<TranslationBundle> toTranslate = new List<TranslationBundle>();

        /// <summary>
        /// Mapping from index of bundle in <see cref="toTranslate"/> (non-contiguous list)
        /// to index in bundles we've received from rentaZo (contiguous list).
        /// </summary>
        private readonly Dictionary<int, int> filteredToOrigIndexMap = new Dictionary<int, int>();

        private readonly List<TranslationResult> translated = new List<TranslationResult>();

        private int nextIndex = 0;

        /// <summary>
        /// Processes bundles by pulling out those from the list of non-translatable segments
        /// and assigning their translation by simply copying contents of the segment.
        /// 
        /// Other segments can be retrieved from the splitter via <see cref="BundlesToTranslate"/> property and
        /// translations should be returned via <see cref="AddRemoteResults"/> function.
        /// </summary>
        /// <param name="bundles"></param>
        public void CategorizeSegments(IReadOnlyList<TranslationBundle> bundles)
        {
            for (int i = 0; i < bundles.Count; i++)
            {
                var bundle = bundles[i];
                var localTranslation = GetLocalTranslationIfPossible(bundle.Source);
                if (localTranslation != null)
                {
                    AddLocalResult(i, localTranslation);
                }
                else
                {
                    AddBundleToTranslate(i, bundle);
                }
            }
        }

        /// <summary>
        /// List of bundles that need to be translated remotely (subset of bundles received from rentaZo).
        /// </summary>
        public IReadOnlyList<TranslationBundle> BundlesToTranslate => toTranslate;

        /// <summary>
        /// Adds translated bundles, returned by remote translation (only bundles we've sent,
        /// not any locally translated ones).
        /// </summary>
        /// <param name="results"></param>
        public void AddRemoteResults(IReadOnlyList<TranslationResult> results)
        {
            // Remote results must match the sent bundles one-to-one and in order, because
            // GetAllResults fills the gaps sequentially.
            if (results.Count != toTranslate.Count)
            {
                throw new Exception("Count of results does not match count of translatables");
            }
            if (translated.Count != 0)
            {
                throw new Exception("Already added remote results");
            }

            translated.AddRange(results);
        }

        /// <summary>
        /// Merges all translated bundles into a results list, that matches count of bundles received from rentaZo.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<TranslationResult> GetAllResults()
        {
            var results = new List<TranslationResult>();
            // Walks the original indices. For example, with inputs 0–3 where 1 is local, the
            // output is translated[0], local[1], translated[1], translated[2].
            for (int i = 0, cnzResults = 0; i < nextIndex; i++)
            {
                if (localResults.ContainsKey(i))
                {
                    results.Add(localResults[i]);
                }
                else
                {
                    results.Add(translated[cnzResults]);
                    cnzResults++;
                }
            }

            return results;
        }

        /// <summary>
        /// If segment has no content, return null, if it has, return translation result with translation matching source
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static TranslationResult GetLocalTranslationIfPossible(Segment source)
        {
            // Segments with real text go to the service; only whitespace, punctuation, digits and
            // markers are answered locally.
            if (HasContent(source))
            {
                return null;
            }

            var segment = CloneSegment(source);
            return new TranslationResult()
            {
                Translation = segment
            };
        }

        /// <summary>
        /// Creates a segment with identical content to the source, except structural tags.
        /// rentaZo doesn't handle the case when we return same number of segments, but don't process
        /// some of the tags in it.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static Segment CloneSegment(Segment source)
        {
            var builder = new SegmentBuilder();

            for (int i = 0; i < source.Length; i++)
            {
                var sourceChar = source[i];
                if (sourceChar.IsStructuralTag)
                {
                    // Structural tags are appended without their source data, while inline tags
                    // keep their tag and formatting.
                    builder.AppendStructuralTag();
                }
                else if (sourceChar.IsInlineTag)
                {
                    builder.AppendInlineTag(source.GetInlineTagAtPos(i), source[i].Formatting);
                }
                else
                {
                    builder.AppendFormattedChar(sourceChar);
                }
            }

            // Trimming whitespace means a segment with only whitespace comes back empty.
            builder.TrimWhitespace();
            var result = builder.ToSegment();

            return result;
        }

        /// <summary>
        /// Checks if segment has any content that's worth translating.
        /// It's punctuation, whitespace or inline tags with no content or displaytext.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static bool HasContent(Segment source)
        {
            // Digits count as no content, so "2024." is copied and not sent. An empty segment also
            // counts as having no content.
            bool hasContent = false;
            for (int i = 0; i < source.Length; i++)
            {
                var formattedChar = source[i];
                // Markers are skipped entirely, so tag-only segments also count as having no
                // content.
                if (formattedChar.IsMarker)
                {
                    continue;
                }

                var charValue = formattedChar.CharValue;
                if (!char.IsWhiteSpace(charValue) && !char.IsPunctuation(charValue) && !char.IsDigit(charValue))
                {
                    hasContent = true;
                    break;
                }
            }

            return hasContent;
        }

        private void AddLocalResult(int bundleIndex, TranslationResult translationResult)
        {
            // Indices must arrive in order with no gaps, because GetAllResults rebuilds the output
            // by counting from 0 to nextIndex.
            if (bundleIndex != nextIndex)
            {
                throw new Exception("Incremental index expected");
            }

            localResults[bundleIndex] = translationResult;
            nextIndex++;
        }

        private void AddBundleToTranslate(int bundleIndex, TranslationBundle bundle)
        {
            if (bundleIndex != nextIndex)
            {
                throw new Exception("Incremental index expected");
            }

            var filteredIndex = toTranslate.Count;

            filteredToOrigIndexMap[filteredIndex] = bundleIndex;
            toTranslate.Add(bundle);

            nextIndex++;
        }
    }
}
