using System.Collections;

namespace RentaZo.MemoLookupCommon
{
    /// <summary>
    /// Collection helpers of the lookup plug-ins.
    /// </summary>
    public static class CollectionUtils
    {
        /// <summary>True for null or a collection without elements.</summary>
        public static bool IsEmpty(ICollection collection) => collection == null || collection.Count == 0;
    }
}
