/*
 * Keeps one row-level undo step built from cloned edit-box undo entries, so that consecutive row
 * edits can collapse into a single step. The constructor stores a clone of one entry.
 * CanMergeWithPrevious is asked of a newer single-entry item against an older one, and MergeIntoMe
 * on the older item then appends the newer item's entry. EbUndoRedoList hands out fresh clones
 * instead of the stored list.
 */
using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.EditBox;

namespace RentaZo.TEX;

public class RowEditUndoRedoItem : IRowUndoRedoItem
{
	List<IUndoRedo> ebUndoRedoList = new List<IUndoRedo>();

	public bool RowStatus => false;

	public List<IUndoRedo> EbUndoRedoList
	{
		get
		{
			List<IUndoRedo> list = new List<IUndoRedo>();
			foreach (IUndoRedo ebUndoRedo in ebUndoRedoList)
			{
				list.Add((IUndoRedo)((ICloneable)ebUndoRedo).Clone());
			}
			return list;
		}
	}

	/// <summary>
	/// The list is never empty because the constructor adds one entry, so this shows the newest
	/// merged edit.
	/// </summary>
	public string DisplayText => ebUndoRedoList[ebUndoRedoList.Count - 1].DisplayText;

	public RowEditUndoRedoItem(IUndoRedo ebUndoRedo)
	{
		ebUndoRedoList.Add((IUndoRedo)((ICloneable)ebUndoRedo).Clone());
	}

	public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
	{
		if (ebUndoRedoList.Count != 1)
		{
			throw new InvalidOperationException("This is already a merged list");
		}
		if (!(previous is RowEditUndoRedoItem))
		{
			return false;
		}
		// A marked entry starts a new undo step, so it is never folded into the previous item.
		return !ebUndoRedoList[0].Mark;
	}

	public void MergeIntoMe(IRowUndoRedoItem next)
	{
		RowEditUndoRedoItem rowEditUndoRedoItem = next as RowEditUndoRedoItem;
		if (rowEditUndoRedoItem == null)
		{
			throw new InvalidOperationException("Can only merge another RowEditUndoRedoItem into me");
		}
		if (!rowEditUndoRedoItem.CanMergeWithPrevious(this))
		{
			throw new InvalidOperationException("This item cannot be merged into anything");
		}
		// This appends the other item's stored entry, which was already cloned by its constructor,
		// rather than cloning it again.
		ebUndoRedoList.Add(rowEditUndoRedoItem.ebUndoRedoList[0]);
	}
}
