/*
 * Turns an AlignmentDocument's source segments, target segments and links into a flat list of grid
 * rows, and serves those rows to a grid through IGridDataBinder. ConvertData runs from the
 * constructor. It walks the source indexes in order and inserts target rows ahead of each linked
 * source, so a linked pair shares one row. It also merges lone source and lone target rows side by
 * side and ties together the two rows of each cross link. DataRowFromSource and DataRowFromTarget
 * record which row holds each index. The grid-facing members read and flag rows, save through the
 * document and raise DataUpdated.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Alignment
{
	public class AligmentGridDataBinder : IGridDataBinder<AlignmentRowData>
	{
    private AlignmentDocument doc;

    private List<AlignmentRowData> data;
    /// <summary>
    /// Grid row for each source index, set by addToData or by the merge branches of ConvertData;
    /// DataRowFromTarget does the same for target indexes.
    /// </summary>
    public int[] DataRowFromSource;
    public int[] DataRowFromTarget;
    /// <summary>
    /// Backing delegate for DataUpdated; UpdateView invokes it directly.
    /// </summary>
    private event IGridDataBinderDataUpdatedHandler ah;

    public event IGridDataBinderDataUpdatedHandler DataUpdated
    {
      add
      {
        ah = (IGridDataBinderDataUpdatedHandler)Delegate.Combine(ah, value);
      }
      remove
      {
        ah = (IGridDataBinderDataUpdatedHandler)Delegate.Remove(ah, value);
      }
    }

    /// <summary>
    /// Rows are built at once, so the binder is usable as soon as it is constructed.
    /// </summary>
    public AligmentGridDataBinder(AlignmentDocument doc)
    {
      this.doc = doc;
      data = new List<AlignmentRowData>();
      ConvertData();
    }

    /// <summary>
    /// The row index is recorded before Add, so data.Count is the index the new row will get.
    /// </summary>
    private void addToData(AlignmentRowData ard)
    {
      if (ard.SIx != -1)
        DataRowFromSource[ard.SIx] = data.Count;
      if (ard.TIx != -1)
        DataRowFromTarget[ard.TIx] = data.Count;
      data.Add(ard);
    }

    public void ConvertData()
    {
      data.Clear();
      AlignmentLink[] sources;
      AlignmentLink[] targets;
      sources = new AlignmentLink[(doc.Source).Count];
      targets = new AlignmentLink[(doc.Target).Count];
      DataRowFromSource = new int[(doc.Source).Count];
      DataRowFromTarget = new int[(doc.Target).Count];
      // Indexes each link by the source and target it touches; a later link on the same index
      // overwrites an earlier one.
      foreach (AlignmentLink res in (doc.Links))
      {
        if (res.SourceIndex != -1)
        {
          sources[res.SourceIndex] = res;
        }
        if (res.TargetIndex != -1)
        {
          targets[res.TargetIndex] = res;
        }
      }
      int sourceIndex = 0;
      int targetIndex = 0;
      // Rows after prevPair are candidates for MakePair, which fills the empty side of an existing
      // row; -1 means every row so far is a candidate.
      int prevPair = -1;
      // A cross link's first row waits here, keyed by its other side's index, until the row for
      // that other side appears and the two are marked cross and point at each other through
      // CrossPair.
      Dictionary<int, int> unfinishedCrossStarts = new Dictionary<int, int>();
      Dictionary<int, int> unfinishedCrossEnds = new Dictionary<int, int>();
      for (sourceIndex = 0; sourceIndex < (doc.Source).Count; sourceIndex++)
      {
        AlignmentLink al = sources[sourceIndex];
        // Only a non-cross link with a target anchors a paired row; unlinked and cross-linked
        // sources go to the else branch.
        if (al!=null&&al.TargetIndex!=-1&&(al.Type!=AlignmentLinkType.CrossLink))
        {
          // Targets before the link's target are emitted first, so the target order is kept.
          for (int i = al.TargetIndex; targetIndex < i; targetIndex++)
          {
            AlignmentLink al2 = targets[targetIndex];
            // A new target-only row is needed when no row follows prevPair, when that row has no
            // source or is not simple, or when this target is cross-linked; otherwise the target
            // joins that row.
            if (prevPair == data.Count - 1 || data[prevPair + 1].SIx == -1 || data[prevPair + 1].Type != AlignmentRowData.LinkType.simple || (al2!=null && al2.Type == AlignmentLinkType.CrossLink))
            {
              AlignmentRowData ard = new AlignmentRowData(doc, data.Count, -1, targetIndex, al2);
              addToData(ard);
              if (ard.Type != AlignmentRowData.LinkType.simple)
              {
                prevPair = data.Count - 1;
                if (al2.Type == AlignmentLinkType.CrossLink)
                {
                  if (unfinishedCrossStarts.ContainsKey(al2.SourceIndex))
                  {
                    int otherIndex = unfinishedCrossStarts[al2.SourceIndex];
                    int newIndex = data.Count - 1;
                    data[otherIndex].Type = AlignmentRowData.LinkType.cross;
                    data[otherIndex].CrossPair = newIndex;
                    data[newIndex].Type = AlignmentRowData.LinkType.cross;
                    data[newIndex].CrossPair = otherIndex;
                    unfinishedCrossStarts.Remove(al2.SourceIndex);
                  }
                  else
                  {
                    unfinishedCrossEnds[al2.TargetIndex] = data.Count - 1;
                  }
                }
              }
            }
            else
            {
              // Example: sources 0 and 1 are unlinked and have become simple rows 0 and 1 with
              // prevPair still -1, and source 2 links to target 2. Target 0 then pairs into row 0
              // and target 1 into row 1, and the link gets row 2.
              data[prevPair + 1].MakePair(targetIndex);
              prevPair = prevPair + 1;
              DataRowFromTarget[targetIndex] = prevPair;
            }
          }
          // The post-increment moves past the linked target so it is not emitted again.
          AlignmentRowData ard2 = new AlignmentRowData(doc, data.Count, sourceIndex, targetIndex++, al);
          addToData(ard2);

          prevPair = data.Count - 1;
        }
        else
        {
          // Mirror of the target case: an unlinked or cross-linked source fills the empty source
          // side of the next row when that row is simple and target-only.
          if (prevPair == data.Count - 1 || data[prevPair + 1].TIx == -1 || data[prevPair + 1].Type != AlignmentRowData.LinkType.simple || (al!=null && al.Type == AlignmentLinkType.CrossLink))
          {
            AlignmentRowData ard = new AlignmentRowData(doc, data.Count, sourceIndex, -1, al);
            addToData(ard);
            if (ard.Type != AlignmentRowData.LinkType.simple)
            {
              prevPair = data.Count - 1;
              if (al.Type == AlignmentLinkType.CrossLink)
              {
                if (unfinishedCrossEnds.ContainsKey(al.TargetIndex))
                {
                  int otherIndex = unfinishedCrossEnds[al.TargetIndex];
                  int newIndex = data.Count - 1;
                  data[otherIndex].Type = AlignmentRowData.LinkType.cross;
                  data[otherIndex].CrossPair = newIndex;
                  data[newIndex].Type = AlignmentRowData.LinkType.cross;
                  data[newIndex].CrossPair = otherIndex;
                  unfinishedCrossEnds.Remove(al.TargetIndex);
                }
                else
                {
                  unfinishedCrossStarts[al.SourceIndex] = data.Count - 1;
                }
              }
            }
          }
          else
          {
            data[prevPair + 1].MakePair(sourceIndex);
            prevPair = prevPair + 1;
            DataRowFromSource[sourceIndex] = prevPair;
          }
        }
      }
      // Targets left after the last source are added with the same merge rule.
      for (; targetIndex < (doc.Target).Count; targetIndex++)
      {
        AlignmentLink al = targets[targetIndex];
        if (prevPair == data.Count - 1 || data[prevPair + 1].SIx == -1 || data[prevPair + 1].Type != AlignmentRowData.LinkType.simple || (al != null && al.Type == AlignmentLinkType.CrossLink))
        {
          AlignmentRowData ard = new AlignmentRowData(doc, data.Count, -1, targetIndex, al);
          addToData(ard);
          if(ard.Type != AlignmentRowData.LinkType.simple)
          {
            prevPair = data.Count - 1;
            if (al.Type == AlignmentLinkType.CrossLink)
            {
              if (unfinishedCrossStarts.ContainsKey(al.SourceIndex))
              {
                int otherIndex = unfinishedCrossStarts[al.SourceIndex];
                int newIndex = data.Count - 1;
                data[otherIndex].Type = AlignmentRowData.LinkType.cross;
                data[otherIndex].CrossPair = newIndex;
                data[newIndex].Type = AlignmentRowData.LinkType.cross;
                data[newIndex].CrossPair = otherIndex;
                unfinishedCrossStarts.Remove(al.SourceIndex);
              }
              else
              {
                unfinishedCrossEnds[al.TargetIndex] = data.Count - 1;
              }
            }
          }
        }
        else
        {
          data[prevPair + 1].MakePair(targetIndex);
          prevPair = prevPair + 1;
          DataRowFromTarget[targetIndex] = prevPair;
        }
      }
    }

    #region IGridDataBinder Members

    public int RowCount
    {
      get { return data.Count; }
    }

    public int MaxRowNumber
    {
      // One above RowCount, matching the 1-based numbers from GetDisplayedRowNumber.
      get { return data.Count + 1; }
    }

    public int GetDisplayedRowNumber(int row)
    {
      return row + 1;
    }

    public AlignmentRowData this[int row]
    {
      get
      {
        return data[row];
      }
      set
      {
        data[row] = value;
      }
    }

    public void ForceSaveData()
    {
      doc.SaveDocument();
    }

    public bool IsRowUpdated(int row)
    {
      return data[row].NeedsUpdate;
    }

    public void ClearUpdateFlag(int row)
    {
      data[row].NeedsUpdate = false;
    }

    /// <summary>
    /// Clears every row's flag in a single pass after the view has drawn.
    /// </summary>
    public void DataUpdateReadyOnView()
    {
      foreach (AlignmentRowData ard in data)
        ard.NeedsUpdate = false;
    }

    /// <summary>
    /// Raises DataUpdated with false when anyone is subscribed.
    /// </summary>
    public void UpdateView()
    {
      if (ah!=null)
        ah(false);
    }
    #endregion
  }
}
