/*
 * Identifies a meta definition by name and scope, so it can serve as a dictionary or set key.
 * MinIdxInScope is carried along but kept out of equality and hashing, so changing it does not
 * alter the key.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.MultiTerm
{
    public class TBMetaDefinitionKey
    {
        public string MetaName { get; private set; }
        public TBMetaScope Scope { get; private set; }

        public int MinIdxInScope { get; set; }

        public TBMetaDefinitionKey(string metaName,
            TBMetaScope scope, int minIdxInScope)
        {
            MetaName = metaName;
            Scope = scope;
            MinIdxInScope = minIdxInScope;
        }

        /// <summary>
        /// When no index is given, MinIdxInScope starts at -1.
        /// </summary>
        public TBMetaDefinitionKey(string metaName, TBMetaScope scope) : this(metaName, scope, -1)
        {
        }

        public override bool Equals(object obj)
        {
            TBMetaDefinitionKey compareObj = (TBMetaDefinitionKey)obj;
            return MetaName == compareObj.MetaName
                && Scope == compareObj.Scope;
        }

        public override int GetHashCode()
        {
            // Hashes the same "name:scope" text that equality compares, so equal keys land in the
            // same bucket.
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", MetaName, Scope);
        }
    }
}
