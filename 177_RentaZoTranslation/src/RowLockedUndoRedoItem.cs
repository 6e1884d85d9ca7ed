/*
 * Records a toggle of a row's lock as an undo/redo entry that never merges with other entries and
 * shows a localized message.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using System.Xml.Serialization;
using System;

namespace RentaZo.Translation
{
    public class RowLockedUndoRedoItem : IRowUndoRedoItem
    {
        public bool Before;
        /// <summary>
        /// Derived rather than stored, so the entry only describes a flip: Before true gives After
        /// false.
        /// </summary>
        public bool After { get { return !Before; } }

        public RowLockedUndoRedoItem(bool before)
        {
            Before = before;
        }

        #region IMergableUndoRedo Members

        public bool RowStatus
        {
            get { return true; }
        }



        /// <summary>
        /// Always false, so each lock change stays its own undo step, and MergeIntoMe throws.
        /// </summary>
        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IUndoRedoItem Members

        public string DisplayText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.LockChanged");
            }
        }

        #endregion


    }   // class RowLockedUndoRedoItem
}
