/*
 * Serializable page of search history items together with a Total. Total is set apart from the
 * list, so it need not equal the list's length.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory
{
    [Serializable]
    public class GetTBSearchHistoryResult
    {
        private List<TBSearchHistoryItem> searchHistory;
        private int total;

        public List<TBSearchHistoryItem> SearchHistory
        {
            get => searchHistory;
            set => searchHistory = value;
        }

        public int Total
        {
            get => total;
            set => total = value;
        }

        /// <summary>
        /// The list is stored by reference and may be null; total is taken as given.
        /// </summary>
        public GetTBSearchHistoryResult(List<TBSearchHistoryItem> searchHistory, int total)
        {
            this.searchHistory = searchHistory;
            this.total = total;
        }
    }
}
