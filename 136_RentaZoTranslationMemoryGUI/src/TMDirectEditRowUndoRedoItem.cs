/*
 * An undo/redo record for direct edits to the source or target side of one TM row. A new item
 * wraps a single edit-box action. Later items for the same side can be merged into an earlier one
 * through MergeIntoMe until an action carrying Mark ends the chain. Callers get clones of the
 * stored actions, and the display text comes from the newest action.
 */
using System;
using System.Collections.Generic;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.EditBox;

namespace RentaZo.TranslationMemory.GUI
{
	public class TMDirectEditRowUndoRedoItem : IRowUndoRedoItem
	{
		#region Variables

		private readonly SourceOrTarget sourceOrTarget;
		/// <summary>
		/// Starts with one action and grows only through MergeIntoMe, oldest action first.
		/// </summary>
		private readonly List<IUndoRedo> ebUndoRedoList = new List<IUndoRedo>();

		#endregion

		#region Constructors

		public TMDirectEditRowUndoRedoItem(IUndoRedo ur, SourceOrTarget sourceOrTarget)
		{
			ebUndoRedoList.Add(ur);
			this.sourceOrTarget = sourceOrTarget;
		}

		#endregion

		#region IRowUndoRedoItem Members

		public SourceOrTarget SourceOrTarget
		{
			get { return sourceOrTarget; }
		}

		public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
		{
			// Only an unmerged item may ask to merge; an item that already holds several actions
			// throws instead.
			if (ebUndoRedoList.Count != 1)
				throw new InvalidOperationException("This is already a merged list");
			TMDirectEditRowUndoRedoItem p = previous as TMDirectEditRowUndoRedoItem;
			if (p == null || p.sourceOrTarget != sourceOrTarget)
				return false;

		    // It merges with any previous record of this type for the same side unless its own
		    // action carries a Mark, which ends the merge chain.
		    return ! ebUndoRedoList[0].Mark;
        }

		public void MergeIntoMe(IRowUndoRedoItem next)
		{
			TMDirectEditRowUndoRedoItem n = next as TMDirectEditRowUndoRedoItem;
			if (n == null)
				throw new InvalidOperationException("Can only merge another TMDirectEditRowUndoRedoItem into me");
			// Applies the next item's own rule, so a different side or a Mark on its action makes
			// this throw.
			if (!n.CanMergeWithPrevious(this))
				throw new InvalidOperationException("This item cannot be merged into anything");

			// Appends the next item's single action after the existing ones.
			ebUndoRedoList.Add(n.ebUndoRedoList[0]);
		}

		public bool RowStatus
		{
			// Always false for this item type.
			get { return false; }
		}

		#endregion

		#region IUndoRedoItem Members

		public List<IUndoRedo> EbUndoRedoList
		{
			get
			{
				List<IUndoRedo> clones = new List<IUndoRedo>();
				foreach (IUndoRedo u in ebUndoRedoList)
					clones.Add((IUndoRedo)((ICloneable)u).Clone());
                return clones;
			}
		}

		public string DisplayText
		{
			get { return ebUndoRedoList[ebUndoRedoList.Count - 1].DisplayText; }
		}

		#endregion
	}
}
