/*
 * Serializable settings for a TM export: sort dimension and order, an optional filter and a window
 * size, -1 by default.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMExportParams
    {
        public QueryWindowSortDimension SortDimension;
        public QueryWindowSortOrder SortOrder;
        public QueryFilter QueryFilter;
        public int PreferredWindowSize = -1;
    }
}
