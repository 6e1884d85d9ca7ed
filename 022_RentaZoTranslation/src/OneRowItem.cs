using RentaZo.ApplicationFramework;

namespace RentaZo.Translation
{
    /// <summary>
    /// Base class for all undo redo items that are associated with one item.
    /// </summary>
    internal abstract class OneRowItem : UndoRedoItem
    {
        private int rowIX;
        private int origRowIX;

        /// <summary>
        /// Constructor for the base class
        /// </summary>
        protected OneRowItem(int rowIX, int origRowIX)
        {
            this.rowIX = rowIX;
            this.origRowIX = origRowIX;
        }

        /// <summary>
        /// The position in the displayed collection
        /// </summary>
        internal int RowIX
        {
            get { return this.rowIX; }
        }

        /// <summary>
        /// The original position in the collection
        /// </summary>
        internal int OrigRowIX
        {
            get { return this.origRowIX; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.BigChange"/>
        /// </summary>
        public sealed override bool BigChange
        {
            get { return false; }
        }
    }
}
