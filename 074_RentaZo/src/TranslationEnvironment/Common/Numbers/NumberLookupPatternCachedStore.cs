using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberLookupPatternCachedStore
    {
        private readonly ConcurrentDictionary<int, IReadOnlyList<NumberLookupPattern>> lookupPatterns = new ConcurrentDictionary<int, IReadOnlyList<NumberLookupPattern>>();

        public void Clear()
        {
            lookupPatterns.Clear();
        }

        public IReadOnlyList<NumberLookupPattern> GetPatterns(string targetLang, string measurements)
        {
            // The key is a hash of language and measurements, so two different pairs with the same
            // hash share an entry and get the patterns of the first one.
            var patternKey = HashCode.Combine(targetLang, measurements);
            if (this.lookupPatterns.TryGetValue(patternKey, out var lookupPattern))
            {
                return lookupPattern;
            }

            // Two threads can miss at once and both build; TryAdd keeps the first result, but each
            // caller returns its own list.
            lookupPattern = NumberLookupPatternBuilder.BuildForQA(measurements, targetLang);
            this.lookupPatterns.TryAdd(patternKey, lookupPattern);
            return lookupPattern;
        }
    }
}
