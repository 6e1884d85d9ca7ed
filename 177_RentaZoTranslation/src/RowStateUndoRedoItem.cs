/*
 * Records a change to a row's translation state as an undo/redo entry. It stores the state, a
 * FromMT flag and a proofread flag, each as it was before and after the change. Like the comment,
 * lock and match-rate items, and unlike the edit-box item, it reports RowStatus true, refuses to
 * merge and takes its display text from a localized resource key.
 */
using System;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using System.Xml.Serialization;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.Interfaces;

namespace RentaZo.Translation.Legacy
{
    public class RowStateUndoRedoItem : IRowUndoRedoItem
    {
        /// <summary>
        /// All six values are stored as given, and nothing checks that before and after differ.
        /// </summary>
        public RowStateUndoRedoItem(TranslationState stateBefore,
            TranslationState stateAfter,
            bool fromMTBefore,
            bool fromMTAfter,
            bool proofreadBefore,
            bool proofreadAfter)
        {
            this.StateBefore = stateBefore;
            this.StateAfter = stateAfter;
            this.FromMTBefore = fromMTBefore;
            this.FromMTAfter = fromMTAfter;
            this.ProofreadBefore = proofreadBefore;
            this.ProofreadAfter = proofreadAfter;
        }

        public TranslationState StateBefore;
        public TranslationState StateAfter;
        public bool FromMTBefore;
        public bool FromMTAfter;
        public bool ProofreadBefore;
        public bool ProofreadAfter;

        #region IMergableUndoRedo Members

        public bool RowStatus
        {
            get { return true; }
        }



        /// <summary>
        /// Always false, so each state change stays a separate undo step.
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
                // The same message is shown whichever of the three value pairs changed.
                return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.StatusChanged");
            }
        }

        #endregion

    }   // class RowStateUndoRedoItem
}
