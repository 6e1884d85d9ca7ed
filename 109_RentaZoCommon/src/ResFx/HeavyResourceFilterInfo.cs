using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Serializable filter passed when looking up language resources; the defaults below apply
    /// whenever a caller leaves a field unset.
    /// </summary>
    [Serializable]
    public class HeavyResourceFilterInfo
    {
        public string SourceLangCode;
        public string TargetLangCode;
        /// <summary>
        /// OptionalField lets data serialized without this member still deserialize; it then keeps
        /// the default false.
        /// </summary>
        [OptionalField, Obsolete]
        public bool DoNotCheckLookupRights = false;
        /// <summary>
        /// Defaults to true, so unpublished resources are excluded unless a caller clears this
        /// flag.
        /// </summary>
        public bool OnlyPublished = true;
        /// <summary>
        /// Determines whether the language check should always be enforced for all search targets (if false) or only for those who have
        /// a client group restriction set (if true). If this property is set to true, and the normal language check fails, the search will 
        /// be continued by such a group restriction-based filter.
        /// </summary>
        /// <remarks>
        /// Added in rentaZo 2019, because LQA records are now considered to be searchable entities. But they have their language
        /// identification logic different, and so to have a filter what can capture these resources, it need not rely on language
        /// codes, but only on group restrictions.
        /// </remarks>
        public bool LazyLanguageCheck = true;
        /// <summary>
        /// The listing level the server lists resources at (237's ServerTermbaseManager reads and sets it); OptionalField
        /// lets a filter serialized without it deserialize, at ListOnly.
        /// </summary>
        [OptionalField]
        public ListingAccessLevel ListingAccessLevel;
    }
}
