/*
 * Shows three parallel collections (source segments, target segments and translation statuses) as
 * rows of cached row objects, and re-raises the rows' events as grid-level events. Callers hand
 * over the collections through SetDataSources; rows are bound to segment indices only after
 * FixDataSources has checked them, and CreateRow subscribes the grid to every new row's events.
 * With PinEditedSegmentToTheMiddle off, scrolling and layout go to the base Grid. With it on,
 * scrollbar and wheel input move the active row, SetRowCacheToVerticalLockLayout arranges the row
 * cache and computes actTop and the new visible range around the active row, and UpdateLayout then
 * places the rows from that offset. The duringScrolling and blockLayout flags are shared by these
 * methods to refuse re-entry, and when ShowHorizontalEditingControl is set, most active-row
 * queries are answered by the horizontal editing control instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Framework;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// This is the derived grid that is basically suitable to show
	/// source and target segment side by side.
	/// </summary>
	public class TranslationGrid : Grid, ISegmentPairSourceControl, IEditableControl, IActiveControlProvider
	{
		#region init

		public bool isInitalising = false;

		private SegmentCollection sourceSegments;
		private SegmentCollection targetSegments;
		private TranslationStatusCollection statusCollection;
		HorizontalEditingControl horizontalEditingControl;
		XmlITag[] xmlITags;
		AutoCorrectControler targetSideAutoCorrectControler;

		bool inTransDoc;

		/// <summary>
		/// Indices of the selected rows; SelectRow and SelectRows keep the list sorted and free of
		/// duplicates, and FixDataSources empties it.
		/// </summary>
		List<int> selectedRows;
		int previouslySelected;
		int activeColumn;
		public int multiSelectStart = 0;
		public int MouseMultiSelectStart = 0;
		public int ShiftMultiSelectStart = 0;
		public int MouseMultiSelectPrevious = 0;
		public event TranslationGrid_SelectionChangedEventHandler SelectionChanged;
		public event SetContextMenuEventHandler SetContextMenu;
		public event ConfirmationStatusChangedEventHandler ConfirmationStatusChanged;
		public event StatusChangedEventHandler StatusChanged;
		public event TextboxActionEventHandler TextboxAction;
		public event NoteChangedEventHandler NoteChanged;
		public event ErrorWarningChangedEventHandler ErrorWarningChanged;
		public event TrSegmentChangedEventHandler TrSegmentChanged;
		public event TextboxEnteredEventHandler TextboxEntered;
		public event KeyEventHandler ShortcutKeyPressed;

		public event BeforeUpdateEventHandler BeforeUpdate;
		public event AfterUpdateEventHandler AfterUpdate;
		public event BeforeUpdateEventHandler AfterLeaveRow;
		public event MouseOverControlEventHandler MouseOverControl;

		/// <summary>
		/// Every assignment to TargetLang builds a new autocorrect controller for the language,
		/// even when the value has not changed.
		/// </summary>
		protected string targetLang = String.Empty;
		public string TargetLang
		{
			get
			{
				return targetLang;
			}

			set
			{
				targetLang = value;
				targetSideAutoCorrectControler = AutoCorrectControler.Factory(targetLang);
			}
		}

		/// <summary>
		/// Vertical offset at which UpdateLayout places the first visible row in pinned mode;
		/// SetRowCacheToVerticalLockLayout sets it and never makes it positive.
		/// </summary>
		public int actTop = 0;
		/// <summary>
		/// Set by ScrollToRow around its UpdateLayout call, so that UpdateLayout skips recomputing
		/// the row cache that ScrollToRow has just laid out.
		/// </summary>
		public bool fromScroll = false;
		public bool verticalLock;

		public TranslationGrid()
		{
			InitializeComponent();

			selectedRows = new List<int>();
			previouslySelected = 0;
			// Column 1 is the source column and 2 the target column, so a new grid starts on the
			// source side; the two mouse and shift anchors start at -1 while previouslySelected
			// starts at 0.
			activeColumn = 1;
			MouseMultiSelectStart = -1;
			ShiftMultiSelectStart = -1;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Name = "TranslationGrid";
		}
		#endregion

		#region Locking
		public void RaiseBeforeUpdateEvent(int rowIndex)
		{
			if (BeforeUpdate != null)
			{
				BeforeUpdate(rowIndex);
			}
		}
		public void RaiseLeaveRowEvent(int rowIndex)
		{

			if (AfterLeaveRow != null)
			{
				AfterLeaveRow(rowIndex);
			}
		}
		/// <summary>
		/// AfterUpdate takes no arguments, so rowIndex is not passed on to subscribers.
		/// </summary>
		public void RaiseAfterUpdateEvent(int rowIndex)
		{
			if (AfterUpdate != null)
			{
				AfterUpdate();
			}
		}
		#endregion
		#region Properties

		public HorizontalEditingControl HorizontalEditingControl
		{
			get
			{
				return horizontalEditingControl;
			}
			set
			{
				horizontalEditingControl = value;
				if (null != horizontalEditingControl)
				{
					// A handler is added on each assignment of a non-null control, so the grid
					// relays that control's textbox actions just as it relays those of its own
					// rows.
					horizontalEditingControl.Row_TextboxAction += new Row_TextboxActionEventHandler(Row_TextboxAction);
				}
			}
		}

		public AutoCorrectControler TargetSideAutoCorrectControler
		{
			get { return targetSideAutoCorrectControler; }
		}

		public bool InTransDoc
		{
			get { return inTransDoc; }
			set
			{
				// The value is also read by CreateRow, so rows created later get the same setting
				// as the rows updated here.
				inTransDoc = value;

				if (DesignHelper.IsDesigning()) return;

				for (int i = 0; i < rows.Length; i++)
					(rows[i] as SegmentPairRowBase).InTransDoc = value;
			}
		}

		public RentaZo.Common.SegmentCollection SourceSegments
		{
			get { return sourceSegments; }
			set
			{
				// The check compares references: assigning the same collection again keeps the
				// grid bound, and any other assignment leaves it unbound until FixDataSources is
				// called, so RefreshNumberOfRows reports zero rows in the meantime.
				if (sourceSegments != value)
				{
					sourceSegments = value;
					dataSourcesFixed = false;
				}
			}
		}

		public RentaZo.Common.SegmentCollection TargetSegments
		{
			get { return targetSegments; }
			set
			{
				if (targetSegments != value)
				{
					targetSegments = value;
					dataSourcesFixed = false;
				}
			}
		}

		public RentaZo.Common.TranslationStatusCollection StatusCollection
		{
			get { return statusCollection; }
			set
			{
				if (statusCollection != value)
				{
					statusCollection = value;
					dataSourcesFixed = false;
				}
			}
		}

		public List<int> SelectedRows
		{
			get { return selectedRows; }
			set { selectedRows = value; }
		}

		public int PreviouslySelected
		{
			get { return previouslySelected; }
		}

		/// <summary>
		/// These colour properties read and write static members of the row classes, so a change
		/// applies to the rows of every grid, not just this one.
		/// </summary>
		public Color ColorIndexInactive
		{
			get { return TranslationRow.ColorIndexInactive; }
			set { TranslationRow.ColorIndexInactive = value; }
		}

		public Color ColorIndexActive
		{
			get { return SegmentPairRowBase.ColorIndexActive; }
			set { SegmentPairRowBase.ColorIndexActive = value; }
		}

		public Color ColorTextBoxNotSelected
		{
			get { return SegmentPairRowBase.ColorTextBoxNotSelected; }
			set { SegmentPairRowBase.ColorTextBoxNotSelected = value; }
		}

		public Color ColorTextBoxSelected
		{
			get { return TranslationRow.ColorTextBoxSelected; }
			set { TranslationRow.ColorTextBoxSelected = value; }
		}

		/// <summary>
		/// We expose the XML Inline tags of the translation plugin on down to the
		/// grid and its row objects.
		/// </summary>
		public XmlITag[] XmlITags
		{
			get { return xmlITags; }
			set
			{
				// In the designer the value is not stored at all; at run time it is pushed to
				// every cached row, and CreateRow passes it on to rows created later.
				if (DesignHelper.IsDesigning()) return;

				xmlITags = value;

				for (int i = 0; i < rows.Length; i++)
					((TranslationRow)rows[i]).XmlITags = xmlITags;
			}
		}

		#endregion

		#region code
		protected override void RefreshNumberOfRows()
		{
			// Until the collections have been validated the grid reports zero rows, so nothing is
			// bound to a row before FixDataSources succeeds.
			if (dataSourcesFixed)
				numberOfRows = SourceSegments.Count;
			else
				numberOfRows = 0;
		}

		#region selection

		public void SelectRow(int index,
							  bool selected)
		{
			// Adds or removes a single index, keeping the list sorted. previouslySelected is set
			// to index in both cases, deselection included, and only that row's layout is
			// refreshed.
			if (selected && !selectedRows.Contains(index))
			{
				selectedRows.Add(index);
				selectedRows.Sort();
			}

			if (!selected && selectedRows.Contains(index))
			{
				selectedRows.Remove(index);
			}

			previouslySelected = index;

			if (GetRowByIndex(index) != null)
			{
				(GetRowByIndex(index)).UpdateLayout();
			}

			if (this.SelectionChanged != null)
			{
				SelectionChanged(this, null);
			}
		}

		/// <summary>
		/// Select rows from a certain index to a certain index.
		/// Proper for shift-click, _and_ for up-down arrows. When operating
		/// from up-down arrows, this will just pass in different last-row indices.
		/// When a user shift-clicks rows, a proper range will be coordinated.
		/// </summary>
		public void SelectRows(int from,
							   int count)
		{
			// Adds the indices from through from+count-1 and refreshes only the rows newly added;
			// for example, from 3 and count 4 select 3, 4, 5 and 6 and leave previouslySelected at
			// 6. With a count of 0 nothing is added and previouslySelected becomes from-1.
			int i = from;

			for (; i < from + count; i++)
			{
				if (!selectedRows.Contains(i))
				{
					selectedRows.Add(i);
					if (GetRowByIndex(i) != null)
					{
						(GetRowByIndex(i)).UpdateLayout();
					}
				}
			}
			selectedRows.Sort();

			previouslySelected = i - 1;

			if (this.SelectionChanged != null)
			{
				SelectionChanged(this, null);
			}
		}

		public void ClearSelection()
		{
			// An empty selection returns early, so SelectionChanged is raised only when something
			// was actually deselected.
			if (selectedRows.Count == 0)
			{
				return;
			}

			selectedRows.Clear();

			foreach (GridRow r
					 in rows
				)
			{
				r.UpdateLayout();
			}

			//Raise the selection changed event
			if (this.SelectionChanged != null)
			{
				SelectionChanged(this, null);
			}
		}

		public bool DeletePressed()
		{
			// Only a single selected row is handled; any other count returns false so that the
			// caller can handle the key itself.
			if (selectedRows.Count != 1)
			{
				return false;
			}


			for (int i = 0; i < selectedRows.Count; i++)
			{
				// If the selected row has no cached row object, nothing is cleared, yet the method
				// still returns true.
				TranslationRow r = (TranslationRow)GetRowByIndex(selectedRows[i]);

				if (r == null)
				{
					continue;
				}

				RentaZoRichTextBox txtTrgBox = (RentaZoRichTextBox)r.TxtTarget;
				// Selects the whole target text, removes the protection and sets the normal colour
				// on it, then replaces it with an empty string, so protected text is deleted as
				// well.
				txtTrgBox.SelectionStart = 0;
				txtTrgBox.SelectionLength = txtTrgBox.Text.Length;
				txtTrgBox.SelectionProtected = false;
				txtTrgBox.SelectionColor = (System.Drawing.Color)UserApplicationData.Instance.NormalColor;
				txtTrgBox.SelectedText = "";

				// Marking the row changed before SaveData makes the emptied target text get
				// written back to the segment.
				r.TextChanged = true;
				r.SaveData();
			}

			return true;
		}
		/// <summary>
		/// The collections syncronized to this grid (source segments, target segments,
		/// translation status) will be refershed, and the grid manually re-computed.
		/// 
		/// Really weird if it turns out that the sourceSegments' Count property differ 
		/// from either of the other two, that's why we check it.
		/// </summary>
		/// <exception cref="System.Exception">
		/// Any item is null, or collections are not of the same size
		/// </exception>
		public override void FixDataSources()
		{
			// The collections are checked before base.FixDataSources runs, so a failed check
			// throws and leaves the grid unbound. The three counts must be equal, because a single
			// row index is used for the same position in all of them.
			if (null == this.SourceSegments)
			{
				throw new Exception("Source segment collection is null.");
			}

			if (null == this.TargetSegments)
			{
				throw new Exception("Target segment collection is null.");
			}

			if (null == this.StatusCollection)
			{
				throw new Exception("Status collection is null.");
			}

			if(SourceSegments.Count != TargetSegments.Count || SourceSegments.Count != StatusCollection.Count)
			{
				throw new Exception("The number of items in source collections is different.");
			}

			base.FixDataSources();

			// Stored indices may not fit the new collections, so the selection is cleared on each
			// rebind.
			selectedRows.Clear();
		}

		#endregion

		#region checks
		public void SetDataSources(RentaZo.Common.SegmentCollection sourceSegments, RentaZo.Common.SegmentCollection targetSegments, RentaZo.Common.TranslationStatusCollection statusCollection)
		{
			// Each setter unbinds the grid only when a different collection is assigned;
			// FixDataSources then checks the collections and binds again.
			SourceSegments = sourceSegments;
			TargetSegments = targetSegments;
			StatusCollection = statusCollection;

			this.FixDataSources();
		}



		#endregion

		public void SetDataSourcesWithoutInvalidateRowCache(RentaZo.Common.SegmentCollection sourceSegments, 
				RentaZo.Common.SegmentCollection targetSegments, 
				RentaZo.Common.TranslationStatusCollection statusCollection)
		{
			// Same assignments as SetDataSources, but finished through
			// FixDataSourcesWithoutInvalidateRowCache.
			this.SourceSegments = sourceSegments;
			this.TargetSegments = targetSegments;
			this.StatusCollection = statusCollection;

			this.FixDataSourcesWithoutInvalidateRowCache();
		}

		#region Rows event handlers
		/// <summary>
		/// Event handler for when one of the rows' notebox content
		/// changes.
		/// </summary>
		/// <param name="sender">the row object</param>
		/// <param name="text">the NEW notebox content</param>
		private void Row_NoteChanged(object sender, string text)
		{
			// The horizontal editing control is refreshed only when some handler is subscribed to
			// NoteChanged.
			if (this.NoteChanged != null)
			{
				NoteChanged(this, text);

				if (UserApplicationData.Instance.ShowHorizontalEditingControl)
				{
					horizontalEditingControl.UpdateActiveGUIRow();
				}
			}
		}

		private void TranslationGrid_Row_ErrorWarningChanged(object sender, System.EventArgs e)
		{
			if (ErrorWarningChanged != null)
			{
				ErrorWarningChanged(this, null);
			}
		}
		private void Row_TextboxAction(object sender, System.EventArgs e)
		{
			if (TextboxAction != null)
				TextboxAction(sender, null);
		}

		private void Row_TextboxEntered(object sender, EnterArgs e)
		{
			if (TextboxEntered != null)
				TextboxEntered(this, e);
		}
		private void Row_ConfirmationChanged(object sender, System.EventArgs e)
		{
			if (this.ConfirmationStatusChanged != null)
				ConfirmationStatusChanged(sender, null);
		}

		private void Row_StatusChanged(object sender, System.EventArgs e)
		{
			if (this.StatusChanged != null)
				StatusChanged(sender, null);
		}

		private void TranslationGrid_Row_SegmentChanged(object sender, Segment source, Segment target, TranslationSegmentStatus status)
		{
			if (this.TrSegmentChanged != null)
				TrSegmentChanged(sender, source, target, status);
		}
		#endregion

		#region new rows related

		#region extending row cache

		/// <summary>
		/// Opens up the notes popup for the active row.
		/// </summary>
		public void EditNotes()
		{
			if (this.GetActiveRow() != null)
			{
				((TranslationRow)this.GetActiveRow()).EditNotes();
			}
		}

		/// <summary>
		/// Opens up the warnings popup for the active row.
		/// </summary>
		public void EditWarnings()
		{
			if (this.GetActiveRow() != null)
			{
				((TranslationRow)this.GetActiveRow()).EditWarnings();
			}
		}

		#endregion
		#endregion

		#region Factory
		protected override GridRow CreateRow()
		{
			// New rows start hidden; UpdateLayout makes visible only those inside the visible
			// range.
			TranslationRow r = new TranslationRow(this.inTransDoc);
			r.Visible = false;

			// NoteChanged, ErrorWarningChanged and TextboxEntered are re-raised with the grid as
			// sender, while TextboxAction, ConfirmationStatusChanged, StatusChanged and
			// TrSegmentChanged keep the original row as sender.
			r.Row_TextboxAction += new Row_TextboxActionEventHandler(Row_TextboxAction);
			r.Row_TextboxEntered += new Row_TextboxEnteredEventHandler(Row_TextboxEntered);
			r.Row_ConfirmationChanged += new Row_ConfirmationChangedEventHandler(Row_ConfirmationChanged);
			r.Row_StatusChanged += new Row_StatusChangedEventHandler(Row_StatusChanged);
			r.Row_NoteChanged += new Row_NoteChangedEventHandler(Row_NoteChanged);
			r.Row_LockChanged += new Status_LockChangedEventHandler(Row_LockChanged);
			r.Row_ErrorWarningChanged += new Row_ErrorWarningChangedEventHandler(TranslationGrid_Row_ErrorWarningChanged);
			r.Row_SegmentChanged += new Row_SegmentChangedEventHandler(TranslationGrid_Row_SegmentChanged);
			r.XmlITags = this.XmlITags;

			return r;
		}
		#endregion

		public TranslationRow GetActiveRowObject()
		{
			// In horizontal editing mode the editing control takes the place of the grid row, so
			// callers get the surface the user is actually typing in.
			if (!UserApplicationData.Instance.ShowHorizontalEditingControl)
				return (TranslationRow)GetRowByIndex(this.activeRow);
			else
				return horizontalEditingControl;
		}

		protected override void SetRowDataSources(GridRow r,
				int index)
		{
			// Rows are not bound while the collections are unvalidated; after binding, the row's
			// GUI is refreshed from its data.
			if (!dataSourcesFixed)
			{
				return;
			}
			base.SetRowDataSources(r, index);
			r.UpdateActiveGUIRow();
		}


		#region IActiveRowMember Members

		public int ActiveColumn
		{
			get
			{
				return activeColumn;
			}

			set
			{
				if (
					activeColumn != value
					)
				{
					// Only 1 (source) and 2 (target) are accepted; any other value is ignored with
					// no event or focus change.
					if (value == 1 || value == 2)
					{
						//source column was edited
						if (value == 2)
						{
							// When moving to the target column, a source that was made editable is
							// ended first on whichever surface is active, either the horizontal
							// control or the grid row.
							if (UserApplicationData.Instance.ShowHorizontalEditingControl)
							{
								if (horizontalEditingControl.SourceTextEditable)
									horizontalEditingControl.OnLeavingEditedSource();
							}
							else
							{
								TranslationRow actRow = (TranslationRow)this.GetActiveRow();
								if (actRow != null)
								{
									if (actRow.SourceTextEditable)
										actRow.OnLeavingEditedSource();
								}
							}
						}

						activeColumn = value;

						// The column is updated before the events are raised, so subscribers read
						// the new ActiveColumn and ActiveTextBox.
						if (this.TextboxAction != null)
							TextboxAction(this, null);

						EnterArgs e = new EnterArgs(this.GetActiveRowObject(), (RentaZoRichTextBox)ActiveTextBox);
						if (this.TextboxEntered != null)
							TextboxEntered(this, e);
					}
					else
					{
						return;
					}

					if (this.GetActiveRow() != null)
					{
						((TranslationRow)this.GetActiveRow()).FocusActiveColumn();
					}
				}
			}
		}

		public int SourceCharacterPosition
		{
			get
			{
				// In grid mode, returns 0 when there is no active row object.
				if (!UserApplicationData.Instance.ShowHorizontalEditingControl)
				{
					if (this.GetActiveRow() != null)
					{
						return ((TranslationRow)this.GetActiveRow()).SourceCharacterPosition;
					}

					return 0;
				}
				else
					return horizontalEditingControl.SourceCharacterPosition;
			}
		}

		public int TargetCharacterPosition
		{
			get
			{
				if (!UserApplicationData.Instance.ShowHorizontalEditingControl)
				{
					if (this.GetActiveRow() != null)
					{
						return ((TranslationRow)this.GetActiveRow()).TargetCharacterPosition;
					}

					return 0;
				}
				else
					return horizontalEditingControl.TargetCharacterPosition;
			}
		}

		public RichTextBox ActiveTextBox
		{
			get
			{
				if (!UserApplicationData.Instance.ShowHorizontalEditingControl)
				{
					if (this.GetActiveRow() != null)
					{
						return ((TranslationRow)this.GetActiveRow()).ActiveTextBox;
					}
					return null;
				}
				else
					return horizontalEditingControl.ActiveTextBox;
			}
		}
		#endregion

		/// <summary>
		/// When pinning is on, a target above the first visible row or below the last one makes it
		/// the active row and rebinds the cache from it, and a target already inside the visible
		/// range leaves the cache as it is. In every case the centred layout is then computed, and
		/// UpdateLayout is called with fromScroll set so that it does not repeat that step.
		/// </summary>
		public override bool ScrollToRow(int index, bool largeScroll)
		{
			if (!UserApplicationData.Instance.PinEditedSegmentToTheMiddle)
			{
				return base.ScrollToRow(index, largeScroll);
			}

			if (duringScrolling || blockLayout)
			{
				return false;
			}

			duringScrolling = true;
			blockLayout = true;

			if (index < firstVisibleRow)
			{
				this.newLayoutFromTop = true;
				this.newFirstVisibleRow = index;

				// The scrollbar value is clamped to its range: 0 at the low end here, and
				// vScrollBar.Maximum in the branch below.
				vScrollBar.Value = this.newFirstVisibleRow < 0 ? 0 : this.newFirstVisibleRow;

				this.afterScrolling = true;
				blockLayout = false;
				activeRow = index;
				InitRowCache();
				blockLayout = true;
				this.afterScrolling = false;
				this.forceLayoutFromTop = false;
			}
			else if (index > lastVisibleRow)
			{
				this.newLayoutFromTop = false;
				this.newLastVisibleRow = index;

				vScrollBar.Value = this.newLastVisibleRow > vScrollBar.Maximum ? vScrollBar.Maximum : this.newLastVisibleRow;

				this.afterScrolling = true;
				blockLayout = false;
				activeRow = index;
				InitRowCache();
				blockLayout = true;
				this.afterScrolling = false;
			}

			duringScrolling = false;
			blockLayout = false;

			if (!SetRowCacheToVerticalLockLayout())
			{
				return false;
			}

			fromScroll = true;
			UpdateLayout(false);
			fromScroll = false;

			return true;
		}

		public void InitRowCache()
		{
			// Binds the cache slots starting from the active row. Active row 0 gives 0,1,2,…; the
			// last row gives last, last-1,… in descending order; otherwise activeRow,
			// activeRow+1,… For example, with 10 rows, 4 slots and active row 8, slots 0 and 1 get
			// 8 and 9, and the method returns with numberOfVisibleRows 2 and the cache left at its
			// size.
			int i = 0;

			for (; i < rows.Length && i < numberOfRows; i++)
			{
				if (activeRow == 0)
				{
					SetRowDataSources(rows[i], i);
				}
				else if (activeRow == numberOfRows - 1)
				{
					SetRowDataSources(rows[i], numberOfRows - 1 - i);
				}
				else if (activeRow + i < numberOfRows)
				{
					SetRowDataSources(rows[i], activeRow + i);
				}
				else
				{
					numberOfVisibleRows = i;
					return;
				}
			}

			// Reached only when the loop has run out of slots or of rows; with fewer rows than
			// slots, the extra slots are disposed. For example, 3 rows in 5 slots truncates 2.
			TruncateCache(rows.Length - i);
			numberOfVisibleRows = rows.Length;
		}

		public bool SetRowCacheToVerticalLockLayout()
		{
			// Refuses re-entry; once both flags are set, each of the later return paths clears
			// them again, and blockLayout is dropped only around InitRowCache calls.
			if (duringScrolling || blockLayout)
			{
				return false;
			}

			duringScrolling = true;
			blockLayout = true;

			RefreshNumberOfRows();

			// An active row out of range is clamped to 0 or to numberOfRows-1. When the active row
			// is out of range or has no cached row, the cache is rebuilt from it.
			if (ActiveRow < 0 || ActiveRow >= numberOfRows || GetActiveRow() == null)
			{
				if (ActiveRow < 0)
				{
					activeRow = 0;
				}
				if (ActiveRow >= numberOfRows)
				{
					activeRow = numberOfRows - 1;
				}

				blockLayout = false;
				InitRowCache();
				layoutFromTop = true;
				blockLayout = true;
			}

			if (layoutFromTop)
			{
				layoutFromTop = false;

				// Slots with SourceIndex -1 are filled with the index that follows the previous
				// slot; an empty first slot has no predecessor, so the whole cache is rebuilt
				// instead.
				for (int i = 0; i < numberOfVisibleRows; i++)
				{
					if (rows[i].SourceIndex == -1)
					{
						if (i == 0)
						{
							InitRowCache();
							break;
						}
						SetRowDataSources(rows[i], rows[i - 1].SourceIndex + 1);
					}
				}

				TruncateCache(rows.Length - numberOfVisibleRows);
				ChangeRowOrder();
			}

			if (rows.Length == 0)
			{
				blockLayout = false;
				duringScrolling = false;
				return true;
			}

			int firstRow;
			int lastRow;
			int topOffset = 0;

			int n = 0;
			// Finds the slot holding the active row; the active row is measured first because half
			// of its height is subtracted from half of the client height.
			while (n < rows.Length && rows[n].SourceIndex != ActiveRow)
			{
				n++;
			}

			int activeIndex = n;
			int height = 0;

			rows[activeIndex].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
			rows[activeIndex].UpdateLayout();

			//rows above the active one, going upwards
			int available = this.ClientSize.Height / 2 - rows[activeIndex].Height / 2;

			// Measures the rows that will appear above the active row until their total height
			// exceeds available. For example, with a client height of 600 and an active row of
			// 100, available is 250; with rows of 80 the fourth row brings the total to 320, so
			// topOffset becomes -70 and the active row spans 250 to 350, centred on 300.
			for (n = activeIndex + 1; n < rows.Length && height <= available; n++)
			{
				rows[n].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
				rows[n].UpdateLayout();
				height += rows[n].Height;
			}

			// If there is still room and segment 0 has not been reached, the cache is extended one
			// slot at a time; each new last slot takes the index below its predecessor, so these
			// slots run in descending source order.
			if (height <= available && rows[n - 1].SourceIndex != 0)
			{
				while (height <= available)
				{
					if (rows[rows.Length - 1].SourceIndex <= 0)
					{
						break;
					}

					ExtendRowCache(1);
					SetRowDataSources(rows[rows.Length - 1], rows[rows.Length - 2].SourceIndex - 1);
					rows[n].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
					rows[n].UpdateLayout();
					height += rows[n].Height;
					n++;
				}

				firstRow = rows[n - 1].SourceIndex;
				topOffset = available - height;
			}
			else
			{
				firstRow = rows[n - 1].SourceIndex;

				// When segment 0 is reached before the upper half is full, the layout starts flush
				// at the top rather than leaving a gap above the first row.
				if (rows[n - 1].SourceIndex == 0 && available - height > 0)
				{
					topOffset = 0;
				}
				else
				{
					topOffset = available - height;
				}
			}

			RotateRows(rows, rows.Length - n);

			// Slots before the upper block are given rising indices, for the rows below the active
			// row; once the last segment is reached, the remaining slots are rotated out and
			// disposed.
			for (int i = rows.Length - n - 1; i >= 0; i--)
			{
				if (rows[i + 1].SourceIndex < numberOfRows - 1)
				{
					SetRowDataSources(rows[i], rows[i + 1].SourceIndex + 1);
				}
				else
				{
					RotateRows(rows, -(i + 1));
					TruncateCache(i + 1);
					break;
				}
			}

			// layoutFromTop is false at this point, so the order of the slots is changed here. The
			// next loop walks from slot 0 down to the active row and relies on the slots now being
			// in ascending source order.
			if (!layoutFromTop)
			{
				layoutFromTop = true;
				numberOfVisibleRows = rows.Length;
				ChangeRowOrder();
			}

			//rows below the active one, going downwards
			int usedHeight = topOffset;

			// usedHeight starts at topOffset, which may be negative, and adds the rows above the
			// active row, so available becomes the space left below the active row.
			for (n = 0; rows[n].SourceIndex != ActiveRow; n++)
			{
				rows[n].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
				rows[n].UpdateLayout();
				usedHeight += rows[n].Height;
			}

			activeIndex = n;
			available = this.ClientSize.Height - usedHeight;
			height = 0;

			for (n = activeIndex + 1; n < rows.Length && height <= available; n++)
			{
				rows[n].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
				rows[n].UpdateLayout();
				height += rows[n].Height;
			}

			// The cache is extended with rising indices until the client area is filled or the
			// last segment is bound.
			while (height <= available)
			{
				if (rows[rows.Length - 1].SourceIndex >= numberOfRows - 1)
				{
					break;
				}

				ExtendRowCache(1);
				SetRowDataSources(rows[rows.Length - 1], rows[rows.Length - 2].SourceIndex + 1);
				rows[n].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
				rows[n].UpdateLayout();
				height += rows[n].Height;
				n++;
			}

			lastRow = rows[n - 1].SourceIndex;

			numberOfVisibleRows = lastRow - firstRow + 1;

			if (!layoutFromTop)
			{
				layoutFromTop = true;
				ChangeRowOrder();
			}

			// These values are read by UpdateLayout. A positive topOffset is dropped, so the first
			// row never starts below the top edge.
			newLayoutFromTop = true;
			newFirstVisibleRow = firstRow;
			newLastVisibleRow = lastRow;
			actTop = topOffset < 0 ? topOffset : 0;

			blockLayout = false;
			duringScrolling = false;

			return true;
		}

		public override void UpdateLayout(bool forceRefreshData)
		{
			if (!UserApplicationData.Instance.PinEditedSegmentToTheMiddle)
			{
				base.UpdateLayout(forceRefreshData);
				return;
			}

			if (DesignHelper.IsDesigning())
			{
				return;
			}

			if (!dataSourcesFixed || blockLayout || Grid.DuringInit)
			{
				return;
			}

			// A caller that has just computed the cache (ScrollToRow) sets fromScroll to skip this
			// step; a false result means another layout is running, and nothing is drawn.
			if (!fromScroll)
			{
				if (!SetRowCacheToVerticalLockLayout()) return;
			}

			blockLayout = true;

			/*
			 * We will handle the following events:
			 *  scroll changes:
			 *      dragging the scrolling thumb: from 0 to numberOfRows-1
			 *      clicking the arrows or the bar: from 0 to numberOfRows-1
			 *  scroll by other means:
			 *      keyboard Up, Down, PageUp, PageDown, Ctrl+Home, Ctrl+End or arrows keys
			 *  resizing the control (changing the size of the grid):
			 *  change the data source / number of columns
			 *  empty segments
			 */

			if (vScrollBar.Visible)
			{
				vScrollBar.Top = 0;
				vScrollBar.Left = this.ClientSize.Width - vScrollBar.Width;
				vScrollBar.Height = this.ClientSize.Height;
			}

			if (this.ContainsFocus)
			{
				txtFocus.Focus();
			}

			// Every row is hidden and removed from the tab order first; only the rows in the
			// visible range are shown again at the end.
			foreach (
				GridRow r
				in rows
				)
			{
				r.TabStop = false;
				r.Visible = false;
			}

			int prevRows = numberOfRows;

			RefreshNumberOfRows();

			// With no rows, the visible range is set empty (first -1, last -2) and the scrollbar
			// is hidden.
			if (numberOfRows == 0)
			{
				activeRow = 0;
				activeRow2 = 0;

				//hide all control, clear selection, return
				newFirstVisibleRow = -1;
				newLastVisibleRow = -2;

				vScrollBar.Visible = false;
				blockLayout = false;
				return;
			}

			if (scrollToActiveRow)
			{
				newLayoutFromTop = true;
				newFirstVisibleRow = activeRow;
				scrollToActiveRow = false;
			}

			vScrollBar.Maximum = numberOfRows - 1;
			firstVisibleRow = newFirstVisibleRow;
			lastVisibleRow = newLastVisibleRow;
			layoutFromTop = newLayoutFromTop;

			// verticalLock is true only around this assignment, which keeps the scrollbar thumb on
			// the active row rather than on the first visible row.
			verticalLock = true;

			vScrollBar.Value = activeRow;

			verticalLock = false;

			int i = 0;
			int myTop = actTop;
			lastVisibleRow = firstVisibleRow;

			// Rows are placed one under another starting at actTop, until the bottom edge or the
			// last segment is reached. A slot is rebound only when the refresh is forced, the row
			// count has changed, or the slot holds a different index.
			while (i + firstVisibleRow < numberOfRows && myTop < this.ClientSize.Height)
			{
				lastVisibleRow = i + firstVisibleRow;

				if (i > rows.Length - 1)
				{
					ExtendRowCache(1);
				}

				if (forceRefreshData ||
						prevRows != numberOfRows ||
						rows[i].SourceIndex < 0 ||
						rows[i].SourceIndex != i + firstVisibleRow)
				{
					SetRowDataSources(rows[i], i + firstVisibleRow);
				}
				rows[i].Width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
				rows[i].UpdateLayout();
				rows[i].Top = myTop;
				rows[i].TabStop = true;
				rows[i].TabIndex = i + 1;

				myTop += rows[i].Height;

				i++;
			}

			// Slots left over are unbound, and their Top is negated to move them out of view.
			while (i < rows.Length)
			{
				rows[i].SourceIndex = -1;
				rows[i].Top = rows[i].Top * -1;//rows go out of visibility
				i++;
			}

			numberOfVisibleRows = lastVisibleRow - firstVisibleRow + 1;

			// A scrollbar is needed when rows exist outside the visible range, or when the first
			// or last visible row is cut off at an edge, as a negative actTop does to the first
			// row.
			scrollBarRequired = firstVisibleRow > 0 ||
								lastVisibleRow < (numberOfRows - 1) ||
								GetRowByIndex(firstVisibleRow).Top < 0 ||
								GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height;

			if (scrollBarRequired != vScrollBar.Visible)
			{
				vScrollBar.Visible = scrollBarRequired;
				// The second condition in the if is just for the fail safety...
				if (vScrollBar.Visible == scrollBarRequired)
				{
					// Showing or hiding the scrollbar changes the width available to rows, so the
					// layout is run again with the new width.
					blockLayout = false;
					UpdateLayout(false);
					return;
				}
			}

			for (int j = firstVisibleRow; j <= lastVisibleRow; j++)
			{
				GetRowByIndex(j).Visible = true;
				GetRowByIndex(j).Update();

				if (this.ContainsFocus && j == activeRow)
				{
					GetRowByIndex(j).FocusRow();
				}
			}

			blockLayout = false;

			CheckActiveRowChanged();
			changeLayoutDirection = false;
		}

		/// <summary>
		/// Keeps the first rows.Length-n slots and disposes the rest; n has to be between 0 and
		/// rows.Length.
		/// </summary>
		protected void TruncateCache(int n)
		{
			GridRow[] newRows = new GridRow[rows.Length - n];
			int j = 0;

			for (; j < rows.Length - n; j++)
			{
				newRows[j] = rows[j];
			}

			for (; j < rows.Length; j++)
			{
				rows[j].Dispose();
			}

			numberOfVisibleRows = newRows.Length;
			rows = newRows;
		}

		protected override void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (!UserApplicationData.Instance.PinEditedSegmentToTheMiddle)
			{
				base.vScrollBar_Scroll(sender, e);
				return;
			}

			// In pinned mode scrolling does not move a viewport: each event moves the active row,
			// and the layout then re-centres on it. A small step moves one row, a large step two
			// rows, and a thumb release jumps to e.NewValue; thumb tracking and other event types
			// are ignored.
			if (numberOfRows == 0) return;

			// removeSelection is false only while the active row is being moved here, and it is
			// set back to true afterwards.
			this.removeSelection = false;

			switch (e.Type)
			{
				case ScrollEventType.SmallIncrement:
					{
						this.ActiveRow = this.ActiveRow + 1;
						break;
					}
				case ScrollEventType.LargeIncrement:
					{
						this.ActiveRow = this.ActiveRow + 2;
						break;
					}
				case ScrollEventType.SmallDecrement:
					{
						this.ActiveRow = this.ActiveRow - 1;
						break;
					}
				case ScrollEventType.LargeDecrement:
					{
						this.ActiveRow = this.ActiveRow - 2;
						break;
					}
				case ScrollEventType.ThumbPosition:
					{
						this.ActiveRow = e.NewValue;
						break;
					}
				default:
					break;
			}

			this.removeSelection = true;
		}

		/// <summary>
		/// Mouse wheel event of the translation grid.
		/// </summary>
		/// <param name="e">The mouse event arguments.</param>
		public override void OnMouseWheelEvent(System.Windows.Forms.MouseEventArgs e)
		{
			// A delta of zero counts as upward, and each wheel event is turned into a single small
			// scroll step of one row.
			if (e.Delta >= 0)
			{//scroll up
				vScrollBar_Scroll(this, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.SmallDecrement, 0));
			}
			else
			{//scroll down
				vScrollBar_Scroll(this, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.SmallIncrement, 0));
			}
		}

		#endregion

		public bool HandlePageUpPageDown(int index, bool up)
		{

			if (duringScrolling)
			{
				return false;
			}

			// The index is clamped to the row range; with zero rows it clamps to -1 and the method
			// returns false.
			int _index = index;
			if (index < 0)
			{
				_index = 0;
			}
			if (index > numberOfRows - 1)
			{
				_index = numberOfRows - 1;
			}

			if (_index < 0)
			{
				return false;
			}

			// Pending edits are saved before the visible range moves.
			SaveData();

			duringScrolling = true;

			// Page down, or a layout forced from the top, makes the index the first visible row
			// and returns false when that is the last row. Page up makes it the last visible row.
			if (!up || forceLayoutFromTop)
			{
				if (_index == numberOfRows - 1)
				{
					duringScrolling = false;
					return false;
				}
				this.newLayoutFromTop = true;
				this.newFirstVisibleRow = _index;

				vScrollBar.Value = this.newFirstVisibleRow;

				this.afterScrolling = true;

				this.UpdateLayout(false);

				this.afterScrolling = false;
				this.forceLayoutFromTop = false;
			}
			else
			{
				this.newLayoutFromTop = false;
				this.newLastVisibleRow = _index;

				vScrollBar.Value = this.newLastVisibleRow;

				this.afterScrolling = true;

				this.UpdateLayout(false);

				this.afterScrolling = false;
			}

			duringScrolling = false;

			return true;
		}

		public bool removeSelection = true;

		#region Textbox handling

		public void EditSource(
			int index
			)
		{
			// The row is made active first, so the source that becomes editable belongs to that
			// row, on the horizontal control or on the grid row.
			this.ActiveRow = index;

			if (UserApplicationData.Instance.ShowHorizontalEditingControl)
			{
				horizontalEditingControl.SourceTextEditable = true;
			}
			else
			{
				if (this.GetActiveRow() != null)
				{
					((TranslationRow)this.GetActiveRow()).SourceTextEditable = true;
				}
			}
		}

		/// <summary>
		/// Raises the shortcut key pressed.
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
		public void RaiseShortcutKeyPressed(KeyEventArgs e)
		{
			if (this.ShortcutKeyPressed != null)
			{
				ShortcutKeyPressed(this, e);
			}
		}

		public override void SendRichTextBoxRightClk(System.Windows.Forms.RichTextBox rtb,
				int pos,
				Point p)
		{
			int row;
			// Searches the visible rows for the one that owns the clicked box and sets the column
			// from it. If that row is already selected, the active row is not moved, so an
			// existing multi-row selection survives the right-click.
			for (row = FirstVisibleRow; row <= LastVisibleRow; row++)
			{
				TranslationRow tr = (TranslationRow)GetRowByIndex(row);
				if (tr.TxtSource == rtb)
				{
					this.ActiveColumn = 1;
					if (tr.IsSelected())
					{
						// R-Klikket hagyjuk, ha azon is benne van az aktuális kijelölés
						break;
					}
					this.ActiveRow = row;
					break;
				}

				if (tr.TxtTarget == rtb)
				{
					this.ActiveColumn = 2;
					if (tr.IsSelected())
					{
						// R-Klikket hagyjuk, ha azon is benne van az aktuális kijelölés
						break;
					}

					this.ActiveRow = row;
					break;
				}
			}
			bool isMultirow = this.SelectedRows.Count > 1;
			// The click counts as inside the text selection when pos is between start and
			// start+length, both ends included; for example, with start 4 and length 3, positions
			// 4 to 7 count.
			bool hasSelectoin = rtb.SelectionLength > 0 && rtb.SelectionStart <= pos && !(rtb.SelectionStart + rtb.SelectionLength < pos);
			SetContextMenu(isMultirow, hasSelectoin, this.ActiveColumn);


			base.SendRichTextBoxRightClk(rtb, pos, p);


			// In horizontal mode focus goes back to the active grid row once the base handler has
			// run.
			if (UserApplicationData.Instance.ShowHorizontalEditingControl)
			{
				((TranslationRow)this.GetActiveRow()).FocusRow();
			}
		}

		public void MyPopupEventHandler(object sender, EventArgs e)
		{
			// The check needs the exact type RentaZoRichTextBox, so it is true for any other
			// source control, subclasses of that type included. Text-box clicks are set up in
			// SendRichTextBoxRightClk with their real selection; here the menu is set up with no
			// text selection.
			if (this.ContextMenuStrip.SourceControl.GetType() != typeof(RentaZoRichTextBox))
			{
				bool isMultirow = this.SelectedRows.Count > 1;
				SetContextMenu(isMultirow, false, this.ActiveColumn);
			}
		}

		/// <summary>
		/// New check.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="newstate"></param>
		private void Row_LockChanged(object sender, bool newstate)
		{
			// Only visible rows are searched, so the sender's segment index is found only when the
			// row is in the visible range.
			for (int i = FirstVisibleRow; i <= LastVisibleRow; i++)
			{
				if (this.GetRowByIndex(i) == sender)
				{
					SetLockStateofRow(i, newstate);
					this.RaiseLeaveRowEvent(i);
				}
			}
		}

		public void SetLockStateofRow(int rowidx, bool newState)
		{
			// Read-only statuses are never locked or unlocked.
			if (this.StatusCollection[rowidx].IsReadonlyWithoutLocking()) { return; }

			//It can happen that the status is changed from another thread while saving document.
			//This way only one status change is reported to the other clients.
			if (this.StatusCollection[rowidx].Locked == newState) { return; }

			this.StatusCollection[rowidx].Locked = newState;
			// Locking adds a no-split/join reason to both segments and unlocking removes one; the
			// equal-state check above keeps adds and removes paired.
			if (newState) { this.sourceSegments[rowidx].AddNoSplitJoinReason(); this.targetSegments[rowidx].AddNoSplitJoinReason(); }
			else { this.sourceSegments[rowidx].RemoveNoSplitJoinReason(); this.targetSegments[rowidx].RemoveNoSplitJoinReason(); }

			this.StatusCollection[rowidx].dirty = true;

			bool redraw = rowidx >= FirstVisibleRow && rowidx <= LastVisibleRow;
			if (redraw)
			{
				TranslationRow activeRow = (TranslationRow)GetActiveRow();
				// When the changed row is the active one, source editing is ended if it was on;
				// otherwise the row's data is saved before redrawing.
				if (rowidx == this.ActiveRow)
				{
					if (activeRow.SourceTextEditable)
					{
						activeRow.SourceTextEditable = false;
					}
					else
					{
						activeRow.SaveData();
					}
				}
			}

			if (redraw)
			{
				this.UpdateGUIRow(rowidx);
			}
		}

		public void UpdateActiveGUIRow()
		{
			this.UpdateGUIRow(this.ActiveRow);
		}

		public void UpdateActiveGUIRowNoUndo()
		{
			UpdateGUIRowNoUndo(this.ActiveRow);
		}

		public RichTextBox FocusedActiveTextbox
		{
			get
			{
				if (!this.ContainsFocus) return null;

				return ActiveTextBox;
			}
		}

		public bool HasCurrentItem
		{
			// -1 means there is no current row.
			get { return activeRow != -1; }
		}

		public virtual Control ActiveControlForCommands
		{
			get { return this; }
		}

        public RentaZoRichTextBox TxtSource
		{
			get
			{
				TranslationRow row = (TranslationRow) GetActiveRow();
				if( null == row ) return null;
				return row.TxtSource;
			}
		}
        /// <summary>
        /// Needs an active grid row even in horizontal mode, though in that mode the target box
        /// comes from the horizontal control.
        /// </summary>
        public RentaZoRichTextBox TxtTarget
		{
			get
			{
				TranslationRow row = (TranslationRow) GetActiveRow();
				if( null == row ) return null;

				if (!UserApplicationData.Instance.ShowHorizontalEditingControl) 
					return row.TxtTarget;
				else 
					return horizontalEditingControl.TxtTarget;
			}
		}

		public Segment SourceSegment
		{
			get
			{
				// Only the source count is checked, which is enough because FixDataSources
				// requires all three collections to have the same size.
				if (activeRow == -1 || activeRow >= this.sourceSegments.Count)
				{
					return null;
				}

				return (Segment)sourceSegments[activeRow];
			}
		}

		public Segment TargetSegment
		{
			get
			{
				if (activeRow == -1 || activeRow >= this.sourceSegments.Count)
				{
					return null;
				}

				return (Segment)targetSegments[activeRow];
			}
		}

		public Segment ActiveSegment
		{
			get
			{
				if (activeRow == -1 || activeRow >= this.sourceSegments.Count)
				{
					return null;
				}

				// Column 1 gives the source segment and any other column the target segment.
				if (this.ActiveColumn == 1)
				{
					return (Segment)sourceSegments[activeRow];
				}
				else
				{
					return (Segment)targetSegments[activeRow];
				}
			}
		}

		public bool TextChanged
		{
			set
			{
				// Goes to the horizontal control or to the active grid row, following
				// GetActiveRowObject.
				this.GetActiveRowObject().TextChanged = value;
			}
		}
		#endregion

		public void OnMouseOverControl()
		{
			if (MouseOverControl != null)
			{
				MouseOverControl(this);
			}
		}

		/// <summary>
		/// Explicit interface implementation that passes on the control's own ContainsFocus.
		/// </summary>
		bool IEditableControl.ContainsFocus
		{
			get { return this.ContainsFocus; }
		}
	}
}
