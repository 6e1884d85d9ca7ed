/*
 * Moves the grid's keyboard selection to the next or previous row whose candidate status equals
 * the static SelectedStatus, wrapping around at either end. Each step rescans every row in the
 * data binder. Because SelectedStatus is static, it is shared by all steppers.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.TEX.Data;

namespace RentaZo.TEX;

public class TEXCandidateStepper
{
    private enum TEXCandidateDirection
    {
        Down,
        Up
    }

    public static CandidateStatus SelectedStatus { get; set; } = CandidateStatus.Candidate;

    private readonly TEXCandidateGridDataBinder dataBinder;
    private readonly TEXCandidateGrid grid;

    public TEXCandidateStepper(TEXCandidateGridDataBinder dataBinder, TEXCandidateGrid grid)
    {
        this.dataBinder = dataBinder;
        this.grid = grid;
    }

    public void GoToNext()
    {
        stepRow(TEXCandidateDirection.Down);
    }

    public void GoToPrevious()
    {
        stepRow(TEXCandidateDirection.Up);
    }

    private void stepRow(TEXCandidateDirection direction)
    {
        TEXCandidateRow activeRow = grid.ActiveRow;

        if (activeRow == null) return;

        var rowNum = getCorrectCandidateRowNum(SelectedStatus, direction);

        // -1 means there is no active row, so the selection is left unchanged.
        if (rowNum == -1) return;

        grid.SelM.HandleKeyBoardSelection(activeRow.RowNumber, rowNum);
    }

    private int getCorrectCandidateRowNum(CandidateStatus status, TEXCandidateDirection direction)
    {
        if (grid.ActiveRowNum == -1) return -1;

        var statusIndexList = new List<int>();

        for (var i = 0; i < dataBinder.RowCount; i++)
        {
            var candidate = dataBinder[i];
            if (candidate.Status == status)
            {
                statusIndexList.Add(i);
            }
        }
        // The active row is added so that its position can be found even when its status does not
        // match. For example, with matching rows 2, 5 and 9 and active row 6, the list is 2, 5, 6,
        // 9: Down gives 9 and Up gives 5.
        if (!statusIndexList.Contains(grid.ActiveRowNum))
        {
            statusIndexList.Add(grid.ActiveRowNum);
        }
        statusIndexList.Sort();
        var indexOfList = statusIndexList.IndexOf(grid.ActiveRowNum);
        var nextIndex = direction == TEXCandidateDirection.Down ? indexOfList + 1 : indexOfList - 1;

        // If the active row is first, Up wraps to the last matching row. If the active row is the
        // only entry, either direction returns the active row itself.
        if (nextIndex == -1)
        {
            return statusIndexList.Last();
        }
        
        if (nextIndex == statusIndexList.Count)
        {
            return statusIndexList.First();
        }

        return statusIndexList[nextIndex];
    }
}
