/*
 * Treats meta definitions as equal when their Name and Scope match, ignoring other members; the
 * hash uses the same two values, so equal definitions always hash alike.
 */
using RentaZo.Termbase.Common;
using System.Collections.Generic;

namespace RentaZo.Termbase.MultiTerm
{
    public class TBMetaDefinitionEqualityComparer : IEqualityComparer<TBMetaDefinition>
    {
        public bool Equals(TBMetaDefinition x, TBMetaDefinition y)
        {
            return x.Name == y.Name
                && x.Scope == y.Scope;
        }

        public int GetHashCode(TBMetaDefinition obj)
        {
            return metaDefToString(obj).GetHashCode();
        }

        private string metaDefToString(TBMetaDefinition obj)
        {
            // Different pairs can format to the same text, such as "a:b" with "c" and "a" with
            // "b:c"; that only shares a hash, and Equals still tells them apart.
            return string.Format("{0}:{1}", obj.Name, obj.Scope);
        }
    }
}
