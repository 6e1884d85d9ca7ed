using System;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Figures that identify a term.
    /// </summary>
    [Serializable]
    public class TBTermHeader
    {
        // Public fields
        public int EntryId;
        /// <summary>
        /// Public field, not a property; nothing here sets it, so it stays null until a caller
        /// assigns it.
        /// </summary>
        public string Term;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TBTermHeader()
        {
        }
    }
}
