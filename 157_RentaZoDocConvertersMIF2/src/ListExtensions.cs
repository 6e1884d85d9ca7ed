using System.Collections.Generic;

namespace RentaZo.DocConverters.MIF2
{
    internal static class ListExtensions
    {
        /// <summary>Inserts item in front of reference (which must be in the list).</summary>
        public static void InsertBefore<T>(this List<T> list, T reference, T item)
        {
            list.Insert(list.IndexOf(reference), item);
        }
    }
}
