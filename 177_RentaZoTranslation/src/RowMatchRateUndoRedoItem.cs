/*
 * Records a change to a row's match rate as an undo/redo entry. For both sides it stores an
 * integer rate and a multiple flag. It never merges with other entries and shows a localized
 * message.
 */
using System;
using RentaZo.ApplicationFramework;
using RentaZo.Common;

namespace RentaZo.Translation.Legacy
{
    public class RowMatchRateUndoRedoItem : IRowUndoRedoItem
    {
        public RowMatchRateUndoRedoItem(int rateBefore, int rateAfter, bool multipleBefore, bool multipleAfter)
        {
            RateBefore = rateBefore;
            RateAfter = rateAfter;
            MultipleBefore = multipleBefore;
            MultipleAfter = multipleAfter;
        }

        /// <summary>
        /// The constructor stores any integer without range checks.
        /// </summary>
        public int RateBefore;
        public int RateAfter;
        /// <summary>
        /// The flags are set independently of the rates, so a change may touch only the flag.
        /// </summary>
        public bool MultipleBefore;
        public bool MultipleAfter;

        #region IMergableUndoRedo Members

        public bool RowStatus
        {
            get { return true; }
        }



        /// <summary>
        /// Always false, so each match-rate change stays its own undo step; MergeIntoMe throws.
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
                return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MatchRateChanged");
            }
        }

        #endregion

    }   // class RowMatchRateUndoRedoItem
}
