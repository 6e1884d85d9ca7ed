using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The changing part of a document division: the indexes of its first and last rows.
    /// </summary>
    [Serializable]
    public class DivisionDynamicInfo
    {
        private int firstRowIndex;
        private int lastRowIndex;

        /// <summary>Set when an index changes; only ResetDirty clears it.</summary>
        public bool Dirty { get; private set; }

        public void ResetDirty() { Dirty = false; }

        public int FirstRowIndex
        {
            get { return firstRowIndex; }
            set { Dirty |= firstRowIndex != value; firstRowIndex = value; }
        }

        public int LastRowIndex
        {
            get { return lastRowIndex; }
            set { Dirty |= lastRowIndex != value; lastRowIndex = value; }
        }

        public DivisionDynamicInfo(int firstRowIndex, int lastRowIndex)
        {
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            Dirty = true;
        }
    }
}
