/*
 * Indexes one language: maps each normalized term key to the IDs of groups holding it, and answers
 * which groups match a set of keys.
 */
using System.Collections.Generic;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class LanguageGroups
    {
        /// <summary>
        /// Key - collation key of term text
        /// Value - set of Term Groups
        /// </summary>
        public Dictionary<string, HashSet<ulong>> TermKey2GroupIds { get; set; }

        public LanguageGroups()
        {
            TermKey2GroupIds = new Dictionary<string, HashSet<ulong>>();
        }

        /// <summary>
        /// With SomeTermSame, returns the union of the groups of all known keys. With AllTermsSame,
        /// returns their intersection, and an empty set as soon as a key is unknown or the
        /// intersection becomes empty. Example: keys {a, b} with a to {1,2} and b to {2,3} give
        /// {1,2,3} or {2}; no keys give an empty set.
        /// </summary>
        public HashSet<ulong> getMatchingGroupIds(HashSet<string> termKeys,TermMatchingStrategy matching)
        {
            HashSet<ulong> result = new HashSet<ulong>();
            bool first = true;
            foreach (string termKey in termKeys)
            {
                if (TermKey2GroupIds.ContainsKey(termKey))
                {
                    if (first || matching == TermMatchingStrategy.SomeTermSame)
                    {
                        result.UnionWith(TermKey2GroupIds[termKey]);
                        first = false;
                    }
                    else
                    {
                        result.IntersectWith(TermKey2GroupIds[termKey]);
                        if (result.Count == 0)
                        {
                            return result;
                        }
                    }
                }
                else
                {
                    if (matching == TermMatchingStrategy.AllTermsSame)
                    {
                        return new HashSet<ulong>();
                    }
                }
            }

            return result;
        }
    }
}
