using System;
using System.Collections.Generic;
using RentaZo.Termbase.GUI;

namespace RentaZo.TBDirectEdit
{
	/// <summary>
	/// Keeps the selected grid rows in the order they were added, plus the first, last and
	/// shift-anchor rows, and pushes single or multiple selection state to the editing control.
	/// </summary>
	public class SelectedPositionManager
	{
		List<int> selectedPositions;				//List zum Speichern der Rows, die aktuell markiert sind.
		int firstSelectedPosition;					//Die erste markierte Reihe
		int lastSelectedPosition;					//Die letzte markierte Reihe

		int firstPositionForShiftSelection;			//Die erste markierte Reihe für die Shift-Auswahl (Wird benutzt um zu bestimmen welche Reihe als Anfang für die Shift-Auswahl gilt,
													//falls verschiedene zeitlich geänderte Reihen durch Shift ausgewählt werden)

		bool multiSelect;							//Zeigt an, ob die Mehrfachauswahl verwendet simmt.
		bool canSetMultiselectState = true;			//Stop the expensive Multiselect check at AddSelectedPositions.

		EditTBEntryControl editTBEntryControl;		//Referenz zu Control das den Status der Mehrfachauswahl bei Änderung mitgeteilt werden soll

		public SelectedPositionManager(EditTBEntryControl editTBEntryControl)
		{
			selectedPositions = new List<int>();
			firstSelectedPosition = -1;
			lastSelectedPosition = -1;
			firstPositionForShiftSelection = -1;
			multiSelect = false;

			this.editTBEntryControl = editTBEntryControl;
		}

		/// <summary>
		/// Clear the list of selected positions
		/// </summary>
		public void ClearSelectedPositions()
		{
			selectedPositions.Clear();
			SetTBDirectEditControlMultiSelectState();
		}

		/// <summary>
		/// Add a selected position to the positions list
		/// </summary>
		/// <param name="pos"></param>
		public void AddSelectedPosition(int pos)
		{
			// Duplicates are ignored, so reselecting a row leaves the last and anchor rows
			// unchanged.
			if (selectedPositions.Contains(pos))
				return;

			selectedPositions.Add(pos);

			if (selectedPositions.Count == 1)
			{
				firstSelectedPosition = pos;
				firstPositionForShiftSelection = pos;
			}

			// The shift anchor moves only when the new row is not adjacent to the previous last
			// row. For example, with last 4, adding 5 keeps the anchor but adding 9 moves it to 9.
			if (Math.Abs(lastSelectedPosition - pos) != 1)
			{
				firstPositionForShiftSelection = pos;
			}

			lastSelectedPosition = pos;

			SetTBDirectEditControlMultiSelectState();
		}

		public void AddSelectedPositions(int startPos, int endPos)
		{
			// Suppresses the multi-select check for every row but the last, so the control is
			// notified at most once per range.
			canSetMultiselectState = false;

			if (Math.Abs(startPos - lastSelectedPosition) != 1)
			{
				firstPositionForShiftSelection = startPos;
			}

			selectedPositions.Clear();

			if (startPos < endPos)
			{
				for (int i = (startPos < 0 ? 0 : startPos); i <= endPos; i++)
				{
					// Re-enabled before the final add so that call performs the single check.
					if (i == endPos)
						canSetMultiselectState = true;

					AddSelectedPosition(i);
				}
			}
			else
			{
				for (int i = startPos; i >= endPos; i--)
				{
					if (i == endPos)
						canSetMultiselectState = true;

					AddSelectedPosition(i);
				}
			}
		}

		/// <summary>
		/// Check if an position is selected. (It is in the positions list)
		/// </summary>
		/// <param name="pos">the position thats checked</param>
		/// <returns>true if pos is contained; otherwise false</returns>
		public bool SelectedPositionContainsPosition(int pos)
		{
			return selectedPositions.Contains(pos);
		}

		/// <summary>
		/// Amount of selected rows
		/// </summary>
		public int SelectedRowCount
		{
			get { return selectedPositions.Count; }
		}

		/// <summary>
		/// Get the positions list.
		/// </summary>
		/// <returns>the positions list</returns>
		public List<int> GetSelectedPositions()
		{
			// Returns the live list, so edits made through it skip the multi-select notification.
			return selectedPositions;
		}

		/// <summary>
		/// Get a selected position by index.
		/// </summary>
		/// <param name="index">the index of the selected position</param>
		/// <returns>the selected position at given index</returns>
		public int GetSelectedPosition(int index)
		{
			return selectedPositions[index];
		}

		/// <summary>
		/// Remove a element from the selected positions list.
		/// </summary>
		/// <param name="index">the element at index gets removed</param>
		public void RemoveSelectedPositionAt(int index)
		{
			selectedPositions.RemoveAt(index);
			
			// The last row follows list order, not row number. For example, for [3,7,5],
			// RemoveAt(2) makes 7 the last row.
			if(selectedPositions.Count > 0)
				lastSelectedPosition = selectedPositions[selectedPositions.Count - 1];
			else
				lastSelectedPosition = -1;

			SetTBDirectEditControlMultiSelectState();
		}

		public void RemoveSelectedPosition(int position)
		{
			if (selectedPositions.Contains(position))
			{
				selectedPositions.Remove(position);
				if (selectedPositions.Count > 0)
					lastSelectedPosition = selectedPositions[selectedPositions.Count - 1];
				else
					lastSelectedPosition = -1;

				SetTBDirectEditControlMultiSelectState();
			}
		}

		/// <summary>
		/// Sets the MultiselectState of the control that manages this class.
		/// </summary>
		void SetTBDirectEditControlMultiSelectState()
		{
			if (!canSetMultiselectState)
				return;

			// Notifies only when crossing the one-row boundary, so going from 2 to 3 rows sends
			// nothing.
			if (multiSelect != selectedPositions.Count > 1)
			{
				multiSelect = selectedPositions.Count > 1;
				if (editTBEntryControl != null)
					editTBEntryControl.MultiSelect = multiSelect;
			}
		}

		#region Properties

		/// <summary>
		/// Gets the MultiselectState of this class.
		/// </summary>
		public bool MultiSelect
		{
			get { return multiSelect; }
		}

		/// <summary>
		/// Gets the position of the first selected row.
		/// </summary>
		public int FirstSelectedPosition
		{
			get { return firstSelectedPosition; }
		}

		/// <summary>
		/// Gets the position of the last selected row.
		/// </summary>
		public int LastSelectedPosition
		{
			get { return lastSelectedPosition; }
		}

		/// <summary>
		/// Gets the position of the first selected row for shift selection.
		/// </summary>
		public int FirstPositionForShiftSelection
		{
			get { return firstPositionForShiftSelection; }
		} 
		#endregion
	}
}
