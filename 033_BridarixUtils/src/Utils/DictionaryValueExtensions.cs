using System.Collections.Generic;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// Dictionary look-up with a fallback value.
    /// </summary>
    public static class DictionaryValueExtensions
    {
        /// <summary>The value stored for the key, or the fallback when the key is not there.</summary>
        public static TValue TryGetValueOrReturn<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue fallback)
        {
            return dictionary.TryGetValue(key, out var value) ? value : fallback;
        }
    }
}
