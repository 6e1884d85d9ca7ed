/*
 * Tracks which row positions of an entry editor are selected. The positions are kept in a
 * PositionCache, alongside the first selected position, the last one added and the anchor used for
 * shift-range selection. After each add or removal it checks whether more than one position is
 * selected and, when that changes, pushes the flag to EditTBEntryControl.MultiSelect. Range
 * selection holds back that push until its final position, so the control sees at most one change
 * per range.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class SelectedPositionManager
    {
        private PositionCache selectedPositions;
        private int firstSelectedPosition;
        private int lastSelectedPosition;
        /// <summary>
        /// Anchor for shift selection. It moves to a newly added position whenever that position is
        /// not next to the previous last position.
        /// </summary>
        private int firstPositionForShiftSelection;

        private bool multiSelect;
        /// <summary>
        /// Set to false while AddSelectedPositions fills a range, so the intermediate adds do not
        /// toggle the control's MultiSelect.
        /// </summary>
        private bool canSetMultiselectState;
        private EditTBEntryControl editTBEntryControl;

        public SelectedPositionManager(EditTBEntryControl editTBEntryControl)
        {

            this.selectedPositions = new PositionCache();
            this.firstSelectedPosition = -1;
            this.lastSelectedPosition = -1;
            this.firstPositionForShiftSelection = -1;
            this.multiSelect = false;
            this.canSetMultiselectState = true;
            this.editTBEntryControl = editTBEntryControl;
        }

        /// <summary>
        /// Empties the selection but leaves the first, last and anchor positions as they were.
        /// </summary>
        public void ClearSelectedPositions()
        {
            this.selectedPositions.Clear();
            this.SetTBDirectEditControlMultiSelectState();
        }

        /// <summary>
        /// Ignores negative or already selected positions. The first position of a fresh selection
        /// becomes both the first position and the anchor. Any later position that is not next to
        /// the previous one becomes the new anchor; for example, with last at 4, adding 5 keeps the
        /// anchor and adding 9 makes 9 the anchor.
        /// </summary>
        public void AddSelectedPosition(int pos)
        {
            if (this.selectedPositions.AddIfNotPresent(pos)) {
                return;
            }

            if (this.selectedPositions.Count == 1) {
                this.firstSelectedPosition = pos;
                this.firstPositionForShiftSelection = pos;
            }

            if (Math.Abs(this.lastSelectedPosition - pos) != 1) {
                this.firstPositionForShiftSelection = pos;
            }

            this.lastSelectedPosition = pos;
            this.SetTBDirectEditControlMultiSelectState();
        }

        /// <summary>
        /// Replaces the selection with every position from startPos to endPos inclusive, walking in
        /// either direction, so endPos ends up as the last position. The first add after the clear
        /// makes the range's start both the first position and the anchor. For example,
        /// AddSelectedPositions(7, 4) selects 7, 6, 5 and 4, leaving first 7, anchor 7 and last 4,
        /// and pushes MultiSelect once, at 4.
        /// </summary>
        public void AddSelectedPositions(int startPos, int endPos)
        {
            this.canSetMultiselectState = false;

            if (Math.Abs(startPos - this.lastSelectedPosition) != 1) {
                this.firstPositionForShiftSelection = startPos;	
            }

            this.selectedPositions.Clear ();

            if (startPos < endPos) {
                // The ascending walk starts at 0 when startPos is negative; the descending walk
                // relies on AddIfNotPresent to ignore negative positions.
                for (int i = startPos < 0 ? 0 : startPos; i <= endPos; i++) {
                    if (i == endPos) {
                        this.canSetMultiselectState = true;
                    }
                    this.AddSelectedPosition(i);
                }
            } else {
                for (int i = startPos; i >= endPos; i--) {
                    if (i == endPos) {
                        this.canSetMultiselectState = true;
                    }
                    this.AddSelectedPosition(i);
                }
            }
        }

        public bool SelectedPositionContainsPosition(int pos)
        {
            return this.selectedPositions.Contains(pos);
        }
	
        public int SelectedRowCount {
            get {
                return this.selectedPositions.Count;
            }
        }

        public IEnumerable<int> GetSelectedPositions()
        {
            return this.selectedPositions.GetSelectedPositions();
        }

        public int GetSelectedPosition(int index)
        {
            return this.selectedPositions.GetSelectedPosition (index);
        }

        /// <summary>
        /// The last position follows insertion order: the final remaining entry becomes the last
        /// position, as in RemoveSelectedPosition.
        /// </summary>
        public void RemoveSelectedPositionAt(int index)
        {
            // An out-of-range index throws from the underlying list. The first position is not
            // updated by a removal.
            this.selectedPositions.RemoveAt(index);
            if (this.selectedPositions.Count > 0) {
                this.lastSelectedPosition = this.selectedPositions.GetSelectedPosition (this.selectedPositions.Count - 1);
            } else {
                this.lastSelectedPosition = -1;
            }
            this.SetTBDirectEditControlMultiSelectState();
        }

        public void RemoveSelectedPosition(int position)
        {
            // A position that is not selected is ignored, and no state changes.
            if (this.selectedPositions.Contains(position)) {
                this.selectedPositions.Remove(position);
                if (this.selectedPositions.Count > 0) {
                    this.lastSelectedPosition = this.selectedPositions.GetSelectedPosition (this.selectedPositions.Count - 1);
                } else {
                    this.lastSelectedPosition = -1;
                }
                this.SetTBDirectEditControlMultiSelectState();
            }
        }

        private void SetTBDirectEditControlMultiSelectState()
        {
            if (!this.canSetMultiselectState) {
                return;
            }

            // The flag is pushed only when it actually changes, and a null control is tolerated.
            if (this.multiSelect != this.selectedPositions.Count > 1) {
                this.multiSelect = this.selectedPositions.Count > 1;
                if (this.editTBEntryControl != null) {
                    this.editTBEntryControl.MultiSelect = this.multiSelect;
                }
            }
        }

        public bool MultiSelect {
            get {
                return multiSelect;
            }
        }

        public int FirstSelectedPosition {
            get {
                return this.firstSelectedPosition;
            }
        }

        public int LastSelectedPosition {
            get {
                return this.lastSelectedPosition;
            }
        }

        public int FirstPositionForShiftSelection {
            get {
                return this.firstPositionForShiftSelection;
            }
        }
    }
}
