/*
 * Caches QA pattern lists per target language and measurement list in a concurrent dictionary, and
 * builds a missing list with NumberLookupPatternBuilder.BuildForQA.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberLookupPatternCachedStore
    {
        private readonly ConcurrentDictionary<(string, string), IReadOnlyList<NumberLookupPattern>> lookupPatterns = new ConcurrentDictionary<(string, string), IReadOnlyList<NumberLookupPattern>>();

        /// <summary>
        /// Drops all entries, so the next request for any pair rebuilds its list.
        /// </summary>
        public void Clear()
        {
            lookupPatterns.Clear();
        }

        public IReadOnlyList<NumberLookupPattern> GetPatterns(string targetLang, string measurements)
        {
            // The key is the pair of language and measurements, so each distinct pair has its own entry.
            var patternKey = (targetLang, measurements);
            if (this.lookupPatterns.TryGetValue(patternKey, out var lookupPattern))
            {
                return lookupPattern;
            }

            // Two callers that miss at once may both build; TryAdd keeps the first list stored,
            // and the other caller returns its own copy.
            lookupPattern = NumberLookupPatternBuilder.BuildForQA(measurements, targetLang);
            this.lookupPatterns.TryAdd(patternKey, lookupPattern);
            return lookupPattern;
        }
    }
}
