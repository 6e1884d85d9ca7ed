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

        /// <summary>
        /// Adds the item to the list stored for the key (a new list when the key is not there) unless the list
        /// already holds it. A null list is left as it is (written from its caller, 214's AGTJobBase, where a null
        /// list stands for the whole document).
        /// </summary>
        public static void AddSafelyAsUnique<TKey, TItem>(this IDictionary<TKey, List<TItem>> dictionary, TKey key, TItem item)
        {
            if (!dictionary.TryGetValue(key, out var list))
                dictionary.Add(key, new List<TItem> { item });
            else if (list != null && !list.Contains(item))
                list.Add(item);
        }
    }
}
