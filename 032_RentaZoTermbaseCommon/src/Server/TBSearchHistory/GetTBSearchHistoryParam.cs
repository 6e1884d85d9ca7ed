/*
 * Serializable query for search history that carries the sort field and direction, page size, page
 * number and a filter. Field initializers set defaults: sort by Count, descending, 50 items, page
 * 1 and a new empty filter.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory
{
    [Serializable]
    public class GetTBSearchHistoryParam
    {
        private TBSearchHistoryOrderByField orderByField = TBSearchHistoryOrderByField.Count;
        private bool isAscending = false;
        private int count = 50;
        private int pageNum = 1;
        /// <summary>
        /// The constructor never sets the filter, so this fresh instance stays until Filter is
        /// reassigned.
        /// </summary>
        private TBSearchHistoryFilter filter = new TBSearchHistoryFilter();

        public TBSearchHistoryOrderByField OrderByField
        {
            get => orderByField;
            set => orderByField = value;
        }

        public bool IsAscending
        {
            get => isAscending;
            set => isAscending = value;
        }

        public int Count
        {
            get => count;
            set => count = value;
        }

        public int PageNum
        {
            get => pageNum;
            set => pageNum = value;
        }

        public TBSearchHistoryFilter Filter
        {
            get => filter;
            set => filter = value;
        }

        /// <summary>
        /// Initializers run before this body, so these arguments replace every default except the
        /// filter.
        /// </summary>
        public GetTBSearchHistoryParam(TBSearchHistoryOrderByField orderByField, bool isAscending, int count, int pageNum)
        {
            this.orderByField = orderByField;
            this.isAscending = isAscending;
            this.count = count;
            this.pageNum = pageNum;
        }
    }
}
