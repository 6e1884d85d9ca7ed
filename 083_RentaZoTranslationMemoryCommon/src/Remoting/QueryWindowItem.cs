using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common.Remoting
{
#pragma warning disable 612, 618
    /// <summary>
    /// Transfer class for QueryWindow.
    /// </summary>
    [Serializable]
    public class QueryWindowItem : IQueryWindowItem
    {
        #region fields

        /// <summary>
        /// listPosition is never assigned by the copy constructor, so ListPosition stays 0 for
        /// items built from an IQueryWindowItem.
        /// </summary>
        private int listPosition;
        private int key;
        /// <summary>
        /// Optional so streams written before these flags existed still load, leaving them false.
        /// </summary>
        [OptionalField]
        private bool dupClusterHead;
        [OptionalField]
        private bool modified;
        [OptionalField]
        private bool flagged;
        private TMEntry entry;

        #endregion fields

        #region properties

        /// <summary>
        /// Gets the position of this item in the QueryWindow.
        /// </summary>
        /// <value>The list position.</value>
        public int ListPosition
        {
            get { return listPosition; }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryWindowItem"/> class, initializing
        /// it with QueryWindowItem data.
        /// </summary>
        /// <param name="source">QueryWindowItem data to initialize from.</param>
        public QueryWindowItem(IQueryWindowItem source)
        {
            this.key = source.Key;
            this.dupClusterHead = source.DupClusterHead;
            // Keeps a reference to the source's entry object; it is not deep-copied.
            this.entry = source.Entry;
            this.modified = source.Modified;
            this.flagged = source.Flagged;
        }
        #endregion constructors

        #region IQueryWindowItem members and methods

        /// <summary>
        /// Gets the key of the current TM entry assigned to a particular query window item.
        /// </summary>
        /// <value>The key.</value>
        public int Key
        {
            get { return key; }
        }

        /// <summary>
        /// Gets the TM entry assigned to a particular query window item.
        /// </summary>
        /// <value>The entry.</value>
        public TMEntry Entry
        {
            get { return entry; }
        }

        /// <summary>
        /// Gets whether the currently assigned TM entry is a duplicate cluster head.
        /// </summary>
        /// <value><c>true</c> if [dup cluster head]; otherwise, <c>false</c>.</value>
        public bool DupClusterHead
        {
            get { return dupClusterHead; }
        }

        /// <summary>
        /// Gets whether the currently assigned TM entry is a modified entry.
        /// </summary>
        /// <value><c>true</c> if modified; otherwise, <c>false</c>.</value>
        public bool Modified
        {
            get { return modified; }
        }

        /// <summary>
        /// Gets whether the currently assigned TM entry is flagged as important.
        /// </summary>
        /// <value><c>true</c> if flagged; otherwise, <c>false</c>.</value>
        public bool Flagged
        {
            get { return flagged; }
        }
        #endregion IQueryWindowItem members and methods
#pragma warning restore 612, 618
    }
}
