/*
 * Serializable history row for a term and language, holding a success flag, the time of the last
 * search and a count. Each value is supplied through the constructor or a setter.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory
{
    [Serializable]
    public class TBSearchHistoryItem
    {
        private string term;
        private string langCode;
        private bool isSuccessful;
        private DateTime lastSearch;
        /// <summary>
        /// count is a plain int set by the caller, and nothing in this class increments it.
        /// </summary>
        private int count;

        public string Term
        {
            get => term;
            set => term = value;
        }

        public string LangCode
        {
            get => langCode;
            set => langCode = value;
        }

        public bool IsSuccessful
        {
            get => isSuccessful;
            set => isSuccessful = value;
        }

        public DateTime LastSearch
        {
            get => lastSearch;
            set => lastSearch = value;
        }

        public int Count
        {
            get => count;
            set => count = value;
        }

        /// <summary>
        /// There is no parameterless constructor, so every value has to be supplied when the item
        /// is built.
        /// </summary>
        public TBSearchHistoryItem(string term,string langCode, bool isSuccessful, DateTime lastSearch, int count)
        {
            this.term = term;
            this.langCode = langCode;
            this.isSuccessful = isSuccessful;
            this.lastSearch = lastSearch;
            this.count = count;
        }
    }
}
