/*
 * Serializable record of one search to log, holding the term, language code, success flag and
 * date.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory
{
    [Serializable]
    public class NewTBSearch
    {
        private string term;
        private bool isSuccessful;
        private string langCode;
        private DateTime date;

        public string Term
        {
            get => term;
            set => term = value;
        }

        public bool IsSuccessful
        {
            get => isSuccessful;
            set => isSuccessful = value;
        }

        public string LangCode
        {
            get => langCode;
            set => langCode = value;
        }

        public DateTime Date
        {
            get => date;
            set => date = value;
        }

        /// <summary>
        /// The arguments come in the order term, langCode, isSuccessful, date. The two strings come
        /// first, so swapping term and langCode compiles unnoticed.
        /// </summary>
        public NewTBSearch(string term, string langCode, bool isSuccessful, DateTime date)
        {
            this.term = term;
            this.langCode = langCode;
            this.isSuccessful = isSuccessful;
            this.date = date;
        }
    }
}
