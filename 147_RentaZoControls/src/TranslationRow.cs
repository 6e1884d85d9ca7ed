using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Application;


namespace RentaZo.Controls
{
	/// <summary>
	/// A TranslationRow roughly represents a line in the main window, which represents a translation unit.
	/// </summary>
	/// <seealso cref="TranslationGrid"/>
	public class TranslationRow : SegmentPairRowBaseWithStatus
	{
		/// <summary>
		/// A color constant denoting an inactive row background color.
		/// </summary>
		protected static Color colorIndexInactive = Color.FromArgb(230, 230, 230);
		
		/// <summary>
		/// Getter/setter for the color constant <see cref="colorIndexInactive"/>, which
		/// denotes an inactive row background color.
		/// </summary>
		public static Color ColorIndexInactive { get { return colorIndexInactive; } set { colorIndexInactive = value; } }
		
		/// <summary>
		/// A color constant denoting a selected row background color.
		/// </summary>
		protected static Color colorTextBoxSelected = Color.FromArgb(200, 235, 255);
		
		/// <summary>
		/// Getter/setter for the color constant <see cref="colorTextBoxSelected"/>, which
		/// denotes a selected row background color.
		/// </summary>
		public static Color ColorTextBoxSelected { get { return colorTextBoxSelected; } set { colorTextBoxSelected = value; } }

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// An indicator whether the text in the source box is editable or read-only.
		/// </summary>
		protected bool sourceTextInUserEditMode;
		/// <summary>
		/// The original version of the source segment before any editing took place.
		/// </summary>
		private RentaZo.Common.Segment sourceSegmentBeforeEdit;
		/// <summary>
		/// A variable that can lock the source text edit state.
		/// </summary>
		protected bool LockSourceEditState;

		/// <summary>
		/// Explicitly assigned parent grid; if not set, the parent control is used.
		/// </summary>
		private TranslationGrid translationGrid;

		/// <summary>
		/// Getter/setter for a boolean indicating whether the source text field is editable
		/// (defaults to false).
		/// </summary>
		public bool SourceTextEditable
		{
			get { return sourceTextInUserEditMode; }
			set
			{
				// While locked, changes to the edit mode are ignored entirely; UpdateLayout sets
				// this lock around its height change so that resizing the row cannot toggle source
				// editing.
				if(LockSourceEditState)
				{
					return;
				}
				if( sourceTextInUserEditMode != value )
				{
					//nu es igual
					if( !sourceTextInUserEditMode && value != false)
					{
						//a false-bol valtozik
						sourceSegmentBeforeEdit = sourceSegment;
					}
					else if ( sourceTextInUserEditMode && !value )
					{
						//Backup source text if user has done some editing
						TranslationGrid.RaiseBeforeUpdateEvent(sourceIndex);  //saving to allow undo if necessary

						// update sourcebox
						txtSource.RestoreNumberofSymbols();
						// RTF2Segment builds a new segment that does not carry the original link,
						// so it is taken before the conversion and put back afterwards.
						Segment segOriginal = sourceSegment.original;
						// The snapshot taken when editing began is the reference segment for the
						// conversion, not the segment as it was last saved.
						sourceSegment = RichTextAdapter.RTF2Segment(txtSource.Rtf, sourceSegmentBeforeEdit, status, sourceSegment.Id);
						sourceSegment.original = segOriginal;
						// The grid's list is updated before the change event so that handlers
						// reading SourceSegments see the edited text.
						TranslationGrid.SourceSegments[sourceIndex] = sourceSegment;

						// call grid event
						OnRow_SegmentChanged(this, sourceSegment, targetSegment, status);

						// override sourcebox
						txtSource.Rtf = RichTextAdapter.Segment2RTF(sourceSegment, status, txtSource.RightToLeft, ProjectLanguageInfo.CCJKSource, ProjectLanguageInfo.SourceLanguage, inTransDoc, true, false);

						// UpdateActiveGUIRow reloads the row from the grid's collections, so it
						// must run after SourceSegments has been written, or the old text would
						// come back.
						UpdateActiveGUIRow();
						
						// need to mark file as dirty
						status.dirty = true;

					}

					// The flag flips only after the save branch above has run, so the save
					// converts the still-editable source text; setting it first would make a
					// re-entrant call see the new state and skip the save.
					sourceTextInUserEditMode = value;

					//Changed editing state: we need to update the active column to 1 (source)
					//and update the layout.
					TranslationGrid.ActiveColumn = 1; //source

					//modify layout based on this boolean
					txtSource.ReadOnly = !sourceTextInUserEditMode;

					// Saving number of NoQuelin and SignalBreak in order to avoid their complete deletion because of the spellchecker
					if(sourceTextInUserEditMode)
						txtSource.SaveSymbolNums();

					// UpdateLayout runs after ReadOnly and the edit flag are set, because the
					// source background colour depends on sourceTextInUserEditMode.
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Returns the text box of the active column, or null if no column is active.
		/// </summary>
		public override RichTextBox ActiveTextBox
		{
			get
			{
				// Column numbers: 1 is source and 2 is target; any other value means no text box
				// is active.
				if( TranslationGrid.ActiveColumn == 1)
				{
					return txtSource;
				}
				if( TranslationGrid.ActiveColumn == 2)
				{
					return txtTarget;
				}
				return null;
			}
		}

		/// <summary>
		/// Getter/setter for the text changed flag. Setting it marks the row's status as edited.
		/// </summary>
		public new bool TextChanged
		{
			get { return textChanged; }
			set
			{
				// While blockTextChanged is set, both the flag and the status stay as they are.
				if(blockTextChanged)
				{
					return;
				}
				textChanged = value;
				// The status moves to Edited only on the first change; later changes leave it
				// alone, so the propagated flag is cleared just once.
				if( status != null && textChanged && status.TranslationState != TranslationState.Edited )
				{
					status.TranslationState = TranslationState.Edited;
					status.Propagated = false;
					statusControl.UpdateShownValues();
					statusControl_Status_StatusChanged(this, null);
				}
				if( UserApplicationData.Instance.ShowHorizontalEditingControl )
				{
					statusControl.UpdateShownValues();
				}
			}
		}

		/// <summary>
		/// The grid containing this row.
		/// </summary>
		public TranslationGrid TranslationGrid
		{
			get
			{
				// Without an explicit grid this falls back to the parent, which gives null when
				// the row is not inside a TranslationGrid.
				if( translationGrid == null )
				{
					return Parent as TranslationGrid;
				}
				return translationGrid;
			}
			set { translationGrid = value; }
		}

		private InlineTagTypedInEventHandler InlineTagTypedInEvent;
		public event InlineTagTypedInEventHandler InlineTagTypedIn
		{
			add
			{
				InlineTagTypedInEvent += value;
			}
			remove
			{
				InlineTagTypedInEvent -= value;
			}
		}

		private Point mousePoint = new Point(0, 0);
		/// <summary>
		/// Semaphore used to avoid modifications during certain times.
		/// </summary>
		protected bool canSave = true;
		/// <summary>
		/// When false, FocusRow moves focus to the horizontal editor without copying the caret
		/// position from the active row.
		/// </summary>
		public bool changeSelectionOnFocusRow = true;
		private EventHandler Row_LeavingEditedSourceEvent;
		public event EventHandler Row_LeavingEditedSource
		{
			add { Row_LeavingEditedSourceEvent += value; }
			remove { Row_LeavingEditedSourceEvent -= value; }
		}

		public TranslationRow(bool inTransDoc)
		{
			InitializeComponent();

			statusControl.ForceBackgroundColor = true;
			statusControl.ForcedBackgroundColor = SystemColors.Window;
			toolTip.SetToolTip(lblIndex, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "RowNumber.Tooltip"));

			txtTarget.InlineTagTypedIn += new InlineTagTypedInEventHandler(txtTarget_InlineTagTypedIn);

			// The horizontal editing control derives from this class but does not take part in
			// mouse row selection, so these handlers are attached only for grid rows.
			if( !(this is HorizontalEditingControl) )
			{
				lblIndex.MouseUp += new MouseEventHandler(lblIndexOrTxt_MouseUp);
				lblIndex.MouseMove += new MouseEventHandler(lblIndexOrTxt_MouseMove);
				lblIndex.MouseDown += new MouseEventHandler(lblIndex_MouseDown);
				txtSource.MouseDown += new MouseEventHandler(txtSourceOrTarget_MouseDown);
				txtSource.MouseUp += new MouseEventHandler(lblIndexOrTxt_MouseUp);
				txtSource.MouseMove += new MouseEventHandler(lblIndexOrTxt_MouseMove);
				txtTarget.MouseDown += new MouseEventHandler(txtSourceOrTarget_MouseDown);
				txtTarget.MouseUp += new MouseEventHandler(lblIndexOrTxt_MouseUp);
				txtTarget.MouseMove += new MouseEventHandler(lblIndexOrTxt_MouseMove);
				// The status control gets only MouseMove; lblIndexOrTxt_MouseMove returns early
				// for it after telling the grid the mouse is over it.
				statusControl.MouseMove += new MouseEventHandler(lblIndexOrTxt_MouseMove);
			}

			BlockEvents = false;
			sourceSegment = null;
			targetSegment = null;
			status = null;
			textChanged = false;
			this.inTransDoc = inTransDoc;
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.SuspendLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Returns <c>true</c> if the text boxes are active within the parent grid.
		/// </summary>
		/// <returns>Whether the text boxes are active.</returns>
		public bool IsSelected() //Row selected? <c>true</c> if so.
		{
			return TranslationGrid.SelectedRows.Contains(sourceIndex);
		}

		/// <summary>
		/// Selects this text box in the parent grid (does not activate it!)
		/// </summary>
		/// <param name="selected">Whether to set this row as selected</param>
		/// <seealso>SetActive</seealso>
		protected void SetSelected(bool selected)
		{
			TranslationGrid.SelectRow(sourceIndex, selected);
		}

		/// <summary>
		/// modifies the background color of this translation row and its graphical elements with respect to its 'selected' state so that it may stand out properly
		/// </summary>
		public override void UpdateLayout() //Redraws the row based on current events.
		{
			// This is a re-entrancy guard: changing this.Height below can lead back into
			// UpdateLayout.
			if(blockLayout) return;

			blockLayout = true;
			BlockEvents = true;
			lblIndex.BackColor = IsActive() ? SegmentPairRowBase.colorIndexActive : TranslationRow.colorIndexInactive;
			// Text is black on light backgrounds and white on dark ones, with brightness 0.4 as
			// the cut-off.
			lblIndex.ForeColor = (lblIndex.BackColor.GetBrightness() > 0.4) ? Color.Black : Color.White;

			if( status == null || !status.Locked )
			{
				txtSource.BackColor = IsSelected() ? colorTextBoxSelected : sourceTextInUserEditMode ? colorSourceTextEditable : SegmentPairRowBase.colorTextBoxNotSelected;
				txtTarget.BackColor = IsSelected() ? colorTextBoxSelected : SegmentPairRowBase.colorTextBoxNotSelected;
			} 
			else
			{
				txtTarget.BackColor = txtSource.BackColor = IsSelected() ? SegmentPairRowBaseWithStatus.colorLockedSelected : colorLocked;
			}

			txtSource.ForeColor = (txtSource.BackColor.GetBrightness() > 0.4) ? Color.Black : Color.White;
			txtTarget.ForeColor = (txtTarget.BackColor.GetBrightness() > 0.4) ? Color.Black : Color.White;
			if( ProjectLanguageInfo.CCJKSource || ProjectLanguageInfo.CCJKTarget )
			{
				RichTextAdapter.CreateCcjkFonts(UserApplicationData.Instance.CcjkTextFontSize);
			}

			// The font updates below can change the IME mode, so both values are restored near the
			// end.
			ImeMode orgImeModeSource = txtSource.ImeMode;
			ImeMode orgImeModeTarget = txtTarget.ImeMode;
			txtSource.UpdateFontSettings(true);
			txtTarget.UpdateFontSettings(false);

			int sourceHeight = txtSource.GetHeightWithLines(txtSource.GetLineCount());
			int targetHeight = txtTarget.GetHeightWithLines(txtTarget.GetLineCount());

			// The label briefly shows the grid's row count, for example ".1234.", so the column
			// width fits the widest number any row can show; the real number is set after sizing.
			lblIndex.Text = "." + ((Grid)Parent).NumberOfRows.ToString() + ".";
			lblIndex.Width = System.Math.Max(Row.indexColumnMinWidth, lblIndex.PreferredWidth);

			// The height is the tallest of the label, the status control and the two text boxes,
			// capped to the grid's height less one pixel, but never below the status control's
			// minimum.
			int height = System.Math.Max(lblIndex.PreferredHeight, System.Math.Max(statusControl.GetMinimalHeight(),
				System.Math.Max(sourceHeight, targetHeight)));
			if( height > this.Parent.Height - 1 )
			{
				height = System.Math.Max(this.Parent.Height - 1, statusControl.GetMinimalHeight());
			}
			lblIndex.Height = height;
			lblIndex.Text = (sourceIndex+1).ToString() + ".";
			statusControl.Height = lblIndex.Height;

			// The width left after the index label, the status control and a 5-pixel gap is split
			// in two. For example, width 805 with label 40 and status 60 gives (805-40-60-5)/2 =
			// 350 for the source, and the target takes 805-40-60-350-5 = 350.
			txtSource.Width = System.Math.Max(Row.textBoxMinWidth, (this.ClientSize.Width - lblIndex.Width - statusControl.Width - 5) / 2);
			txtSource.Height = lblIndex.Height;
			txtTarget.Width = System.Math.Max(Row.textBoxMinWidth, this.ClientSize.Width - lblIndex.Width - statusControl.Width - txtSource.Width - 5);
			txtTarget.Height = lblIndex.Height;

			this.Width = lblIndex.Width + txtSource.Width + txtTarget.Width + statusControl.Width + 5;
			// The row is one pixel taller than its contents, leaving a separator line, so it is
			// resized only when that relation does not hold.
			if ( (lblIndex.Height+1) != this.Height ) 
			{
				// Pending edits are saved before the resize, because the grid may rebuild its
				// cached rows when a height changes.
				if(textChanged)
				{
					SaveData();
				}
				
				//only the heights of the parent TranslationGrid and the TranslationRow should be considered as the height of
				//the table does not vary with edits, only the number of rows does. 
 
				if( LockSourceEditState )
				{
					((Grid)this.Parent).lockRowCache = true;
					this.Height = lblIndex.Height + 1;
					((Grid)this.Parent).lockRowCache = false;
					
				} 
				else 
				{
					// The lock blocks SourceTextEditable changes while the height changes; it is
					// released again only if it was not already held.
					LockSourceEditState = true;
					((Grid)this.Parent).lockRowCache = true;
					this.Height = lblIndex.Height + 1; 
					((Grid)this.Parent).lockRowCache = false;
					LockSourceEditState = false;
				}
			}

			// Scroll bars appear only when the content is taller than the row after capping.
			if(sourceHeight > height)
				txtSource.EnableScrolling();
			else
				txtSource.DisableScrolling();

			if(targetHeight > height)
				txtTarget.EnableScrolling();
			else
				txtTarget.DisableScrolling();

			txtSource.ImeMode = orgImeModeSource;
			txtTarget.ImeMode = orgImeModeTarget;

			// The 2-pixel and 1-pixel offsets make the separator lines between the columns and
			// match the 5 pixels taken off in the width sums.
			txtSource.Left = lblIndex.Width +2;
			txtTarget.Left = txtSource.Left + txtSource.Width +1;
			statusControl.Left = txtTarget.Left + txtTarget.Width +1;
			blockLayout = false;
			BlockEvents = false;
		}

		/// <summary>
		/// Updates the status control with the status obj of the underlying stuff.
		/// </summary>
		public void UpdateStatus()
		{
			statusControl.DataSource = status;
		}

		/// <summary>
		/// Stores user edits in response to the text box text states being altered (if needed).
		/// </summary>
		/// <returns>Whether any changes have been made to the row</returns>
		public override bool SaveData()//User has edited the text; propagate them to the underlying model and document object
		{
			// When the horizontal editor shows this row, the editor holds the live text, so saving
			// is delegated to it.
			if( UserApplicationData.Instance.ShowHorizontalEditingControl &&
				!(this is HorizontalEditingControl) &&
				TranslationGrid != null && sourceIndex == TranslationGrid.HorizontalEditingControl.sourceIndex )
			{
				return TranslationGrid.HorizontalEditingControl.SaveData();
			}

			// canSave is false while UpdateActiveGUIRow loads RTF into the boxes, so that loading
			// is never taken as a user edit.
			if( !canSave )
				return false;
			if(Controls.Count == 0 || sourceSegment == null || Parent == null) return false;

			if(!textChanged) return false;


			// The caret is stored as a distance from the end of the text, because converting to
			// and from segments can change the text before it; for example length 20 and caret 15
			// keep 5 characters after it.
			int origT = txtTarget.Text.Length- txtTarget.SelectionStart;
			int origS = txtSource.Text.Length- txtSource.SelectionStart;
			// An undo checkpoint is raised only once per entry into a text box;
			// OnTxtSourceOrTargetEntered sets the flag again.
			if( needsCheckPoint )
			{
				TranslationGrid.RaiseBeforeUpdateEvent(sourceIndex);  //saving to allow undo if necessary
				needsCheckPoint = false;
			}

			if( sourceTextInUserEditMode )
			{
				Segment src = RichTextAdapter.RTF2Segment(txtSource.Rtf, sourceSegment, status, sourceSegment.Id);
				TranslationGrid.SourceSegments[sourceIndex] = src;
			}
			
			// The target is built with the source segment as reference and keeps its own Id; this
			// needs targetSegment to be non-null.
			TargetSegment = RichTextAdapter.RTF2Segment(txtTarget.Rtf, sourceSegment, status, targetSegment.Id);

			TranslationGrid.TargetSegments[sourceIndex] = TargetSegment;

			OnRow_SegmentChanged(this, sourceSegment, targetSegment, status);
			
			textChanged = false;

			status.dirty = true;

			txtTarget.SelectionStart = Math.Max(0, txtTarget.Text.Length - origT);
			txtSource.SelectionStart = Math.Max(0, txtSource.Text.Length - origS);
			TranslationGrid.RaiseAfterUpdateEvent(sourceIndex);
			return true;
		}

		/// <summary>
		/// Finishes a session of source editing.
		/// </summary>
		public void OnLeavingEditedSource()
		{
			// Leaving source edit mode commits the source before the listeners run, and the
			// listeners are dropped afterwards so each subscription fires only once.
			SourceTextEditable = false;
			if(Row_LeavingEditedSourceEvent != null)
				Row_LeavingEditedSourceEvent(this, null);
			Row_LeavingEditedSourceEvent = null;
		}

		/// <summary>
		/// Focuses the active column (that is, the first or second column in the grid).
		/// </summary>
		public void FocusActiveColumn()
		{
			if(!UserApplicationData.Instance.ShowHorizontalEditingControl)
			{
				if( TranslationGrid.ActiveColumn == 1)
				{
					txtSource.Focus();
				}
				if( TranslationGrid.ActiveColumn == 2)
				{
					txtTarget.Focus();
				}
			}
			else
			{
				if( TranslationGrid.ActiveColumn == 1)
				{
					((TranslationGrid)Parent).HorizontalEditingControl.txtSource.Focus();
				}
				if( TranslationGrid.ActiveColumn == 2)
				{
					((TranslationGrid)Parent).HorizontalEditingControl.txtTarget.Focus();
				}
			}
		}

		public void EditWarnings()
		{
			statusControl.picWarnings_DoubleClick(this, null);
		}

		public override void FocusRow()
		{
			if( UserApplicationData.Instance.ShowHorizontalEditingControl )
			{
				if( TranslationGrid.ActiveColumn == 1)
				{
					TranslationGrid.HorizontalEditingControl.txtSource.Focus();
					if( changeSelectionOnFocusRow && TranslationGrid.GetActiveRow() != null)
					{
						TranslationGrid.HorizontalEditingControl.txtSource.SelectionStart = (TranslationGrid.GetActiveRow() as TranslationRow).TxtSource.SelectionStart;
					}
				}
				if( TranslationGrid.ActiveColumn == 2)
				{
					TranslationGrid.HorizontalEditingControl.txtTarget.Focus();
					if( changeSelectionOnFocusRow && TranslationGrid.GetActiveRow() != null)
					{
						TranslationGrid.HorizontalEditingControl.txtTarget.SelectionStart = (TranslationGrid.GetActiveRow() as TranslationRow).TxtTarget.SelectionStart;
					}
				}
			}
			else
			{
				if( TranslationGrid.ActiveColumn == 1)
				{
					txtSource.Focus();
				}
				if( TranslationGrid.ActiveColumn == 2)
				{
					txtTarget.Focus();
				}

				base.FocusRow();
			}
		}

		/// <summary>
		/// Updates the displayed version of this row based on the programmatic version but does not save the displayed row, so any modifications made are not stored.
		/// </summary>
		public override void UpdateActiveGUIRow() //Actualizes the GUI based on the internal variables. Used mainly when the grid is updated from code.
		{
			// A negative index means the row is not bound to any segment.
			if(sourceIndex < 0) return; 

			blockLayout = true;
			txtTarget.blockLayout = true;

			if(Parent != null && TranslationGrid.SourceSegments != null)
				SourceSegment = TranslationGrid.SourceSegments[sourceIndex];

			if(Parent != null && TranslationGrid.TargetSegments != null)
				TargetSegment = TranslationGrid.TargetSegments[sourceIndex];

			if(Parent != null && TranslationGrid.StatusCollection != null)
				Status = TranslationGrid.StatusCollection[sourceIndex];

			// With either segment missing, the method clears blockLayout and
			// txtTarget.blockLayout and returns.
			if( sourceSegment == null || targetSegment == null)
			{
				txtTarget.blockLayout = false;
				blockLayout = false;
				return;
			}

			// ReadOnly is written only when it changes, to avoid needless updates to the text box.
			if( status != null )
				if( txtTarget.ReadOnly != (status.Locked || status.IsReadonly()) )
					txtTarget.ReadOnly = (status.Locked || status.IsReadonly());

			// adjust cursor pos to last char
			int origT = txtTarget.Text.Length- txtTarget.SelectionStart;
			int origS = txtSource.Text.Length- txtSource.SelectionStart;

			// update capsules
			canSave = false;

			string rtfS = RichTextAdapter.Segment2RTF(sourceSegment, status, txtSource.RightToLeft, ProjectLanguageInfo.CCJKSource, ProjectLanguageInfo.SourceLanguage, inTransDoc, true, true);
			txtSource.Rtf = rtfS;

			string langName = string.Empty;
			if(Parent is TranslationGrid)
				langName = TranslationGrid.TargetLang;
			string rtfT = RichTextAdapter.Segment2RTF(targetSegment, status, txtTarget.RightToLeft, ProjectLanguageInfo.CCJKTarget, ProjectLanguageInfo.TargetLanguage, inTransDoc, false, true);

			txtTarget.Rtf = rtfT;

			canSave = true;

			// restore position
			// restore cursor pos
			TranslationGrid.SaveData();

			// The stored distance from the end is turned back into a position; a result of zero or
			// less leaves the caret where the reload put it.
			origT = txtTarget.Text.Length - origT;
			if(origT > 0)
			{
				if(origT >= txtTarget.Text.Length)
					origT = txtTarget.Text.Length;
				txtTarget.SelectionStart = origT;
			}
			origS = txtSource.Text.Length - origS;
			if(origS > 0)
			{
				if(origS >= txtSource.Text.Length)
					origS = txtSource.Text.Length;
				txtSource.SelectionStart = origS;
			}
			
			statusControl.DataSource = status;
			textChanged = false;
			txtTarget.blockLayout = false;
			blockLayout = false;
			// The layout is updated only after the block flags are cleared; otherwise UpdateLayout
			// would return at once.
			UpdateLayout();

			// The horizontal editor mirrors the active row, so it is refreshed with the same
			// index.
			if(UserApplicationData.Instance.ShowHorizontalEditingControl
				&& !(this is HorizontalEditingControl) && sourceIndex == TranslationGrid.ActiveRow)
			{			
				TranslationGrid.HorizontalEditingControl.SourceIndex = sourceIndex;
				TranslationGrid.HorizontalEditingControl.UpdateActiveGUIRow();
			}
		}

		/// <summary>
		/// Forwards an inline tag typed into the target text box to the subscribers of this row.
		/// </summary>
		private void txtTarget_InlineTagTypedIn(object sender, ITag tagToInsert, int pos)
		{
			// This throws if there are no subscribers, because the delegate is called without a
			// null check.
			InlineTagTypedInEvent(sender, tagToInsert, pos);
		}
		
		/// <summary>
		/// Eliminates the current row from any selection.
		/// </summary>
		public override void SetInactive()
		{
			base.SetInactive();
			if(textChanged)
				OnLeave(null);
		}

		protected override void OnLeave(EventArgs e)
		{
			// A row with no segment has nothing to save and skips the base leave handling as well.
			if(sourceIndex == -1) return;
			if(sourceTextInUserEditMode)
			{
				// Under the lock the setter returns at once, so this call leaves source edit mode
				// unchanged.
				if(LockSourceEditState)
				{
					SourceTextEditable = false;
				}
				OnLeavingEditedSource();
			}
			else
			{
				if(SaveData())
				{
					UpdateActiveGUIRow();
				}
				// The leave event is raised for any dirty status, even one that was saved earlier
				// and not in this call.
				if(status.dirty)
					TranslationGrid.RaiseLeaveRowEvent(sourceIndex);
			}
			base.OnLeave(e);
		}

		/// <summary>
		/// Marks that an undo checkpoint is needed before the next edit of the row.
		/// </summary>
		protected override void OnTxtSourceOrTargetEntered(object sender, EnterArgs args)
		{
			needsCheckPoint = true;
		}

		/// <summary>
		/// Mouse down event handler, active in the row's text fields.
		/// </summary>
		/// <param name="sender">The object that generated the event</param>
		/// <param name="e">Arguments of the event</param>
		private void txtSourceOrTarget_MouseDown(object sender, MouseEventArgs e) //Mouse_down on the source or target text box
		{
			// A right click only focuses the row, leaving the active row, the column and the
			// selection as they were.
			if(e.Button == MouseButtons.Right)
			{
				FocusRow();
				return;
			}

			// A click without Shift ends any shift-range anchor.
			if( (Control.ModifierKeys & Keys.Shift) != Keys.Shift )
				TranslationGrid.ShiftMultiSelectStart = -1;

			// The active row is read before SetActive changes it; the drag below starts only if
			// the click lands on that earlier active row.
			int prevActiveRow = TranslationGrid.ActiveRow;

			if(e.Button == MouseButtons.Left)
				SetActive();

			if (sender == txtSource)
				TranslationGrid.ActiveColumn = 1; //source
			if (sender == txtTarget)
				TranslationGrid.ActiveColumn = 2; //target


			//Need to get the real mouse position within the Grid, as txtSource and txtTarget don't overlap with txtTarget due to the small
			//line separating them. So translate mouse position to a position within the Grid instance, and query the Grid instance for the
			//control at the given position.
			mousePoint.X = e.X + ((Control) sender).Left + this.Left;
			// The position is changed from text-box coordinates to grid coordinates by adding the
			// control's offset and the row's offset.
			mousePoint.Y = e.Y + ((Control) sender).Top + this.Top;

			Control childControlAtMousePos = ((Grid) this.Parent).GetChildAtPoint(mousePoint);
			if(childControlAtMousePos is TranslationRow  && ((TranslationRow) childControlAtMousePos).SourceIndex == prevActiveRow)
			{
				TranslationGrid.MouseMultiSelectStart = this.SourceIndex;
				TranslationGrid.MouseMultiSelectPrevious = this.SourceIndex;
			}
			else
			{
				// usually happens when the user clicks in the gap between source and text row
				TranslationGrid.MouseMultiSelectStart = -1;
			}

			OnRow_TextboxAction(this, null);

			if( UserApplicationData.Instance.ShowHorizontalEditingControl )
			{
				FocusRow();
			}
		}

		/// <summary>
		/// Mouse up event handler, active in the row's text fields. Implements multi-selection support.
		/// </summary>
		/// <param name="sender">The object that generated the event</param>
		/// <param name="e">Arguments of the event</param>
		private void lblIndexOrTxt_MouseUp(object sender, MouseEventArgs e)
		{
			// always finish multiselection on mouse up
			TranslationGrid.MouseMultiSelectStart = -1;
		}
		
		/// <summary>
		/// Mouse move event handler, active in the row's rich text fields. Implements multi-selection support.
		/// </summary>
		/// <param name="sender">The object that generated the event</param>
		/// <param name="e">Arguments of the event</param>
		protected void lblIndexOrTxt_MouseMove(object sender, MouseEventArgs e) 
		{
			//Inform grid that mouse is over control. This is used to determine whether
			//we can safely modify the contents of some cells without disturbing the user.
			TranslationGrid grid = (TranslationGrid) Parent;
			grid.OnMouseOverControl();

			if( sender is TranslationStatusCtrl )
			{
				return;
			}

			// If the button was released outside the control, the drag is ended here.
			if( Control.MouseButtons == MouseButtons.None ) // user missed mouse_up event somehow
				TranslationGrid.MouseMultiSelectStart = -1;
			
			if(TranslationGrid.MouseMultiSelectStart < 0) 
				return;
			
			//Need to get the real mouse position within the grid,
			//as the mouse might have left a row and entered another.
			mousePoint.X = e.X + ((Control) sender).Left + this.Left;
			mousePoint.Y = e.Y + ((Control) sender).Top + this.Top;

			// Within 5 pixels of the grid's bottom or top edge, dragging scrolls or, in pinned
			// layout, moves the active row one step while shiftPressed is set, so the selection is
			// extended.
			if ( mousePoint.Y >= this.Parent.Height - 5 ) 
			{
				if( !UserApplicationData.Instance.PinEditedSegmentToTheMiddle )
				{
					((Grid)Parent).ScrollToRow(((Grid)Parent).LastVisibleRow+1, false); // handle scrolling
				}
				else
				{
					grid.shiftPressed = true;
					grid.ActiveRow++;
					grid.shiftPressed = false;
				}
			}
			else if ( mousePoint.Y <= 5) 
			{
				if( !UserApplicationData.Instance.PinEditedSegmentToTheMiddle )
				{
					((Grid)Parent).ScrollToRow(((Grid)Parent).FirstVisibleRow-1, false); // handle scrolling
				}
				else
				{
					// In pinned layout the row is not moved past the first row.
					if(((Grid)Parent).FirstFullyVisibleRow != 0)
					{
						grid.shiftPressed = true;
						grid.ActiveRow--;
						grid.shiftPressed = false;
					}
				}
			}
			else
			{
				if(UserApplicationData.Instance.PinEditedSegmentToTheMiddle)
				{
					int vivsibleFirstAbsoluteRowIndex = ((Grid)Parent).FirstFullyVisibleRow;
					int visibleLastAbsoluteRowIndex = ((Grid)Parent).LastFullyVisibleRow;
					foreach(Control c in this.Parent.Controls)
					{
						if((c is TranslationRow)
							&& (((TranslationRow)c).SourceIndex < vivsibleFirstAbsoluteRowIndex
							|| ((TranslationRow)c).SourceIndex > visibleLastAbsoluteRowIndex)
							&& c.Top != 1000)
						{
							c.Top = 1000;
						}
					}
				}
			
				Control childControlAtMousePos = ((Grid) this.Parent).GetChildAtPoint(mousePoint);
				if(childControlAtMousePos != null && childControlAtMousePos is TranslationRow && childControlAtMousePos.Visible)
				{
					int pos = ((TranslationRow) childControlAtMousePos).SourceIndex;

					if(pos != TranslationGrid.MouseMultiSelectPrevious)
					{
						// Each branch selects or clears only the rows between the previous drag
						// position and the current one, relative to the anchor. For example, with
						// anchor 3, previous 5 and pos 8, rows 5 to 8 are selected; moving back
						// from 8 to 6 clears rows 7 and 8.
						if(pos >= TranslationGrid.MouseMultiSelectStart && pos > TranslationGrid.MouseMultiSelectPrevious)
						{
							for(int i = TranslationGrid.MouseMultiSelectPrevious; i <= pos; i++)
							{
								TranslationGrid.SelectRow(i, i >= TranslationGrid.MouseMultiSelectStart);
							}
						}
						if(pos <= TranslationGrid.MouseMultiSelectStart && pos < TranslationGrid.MouseMultiSelectPrevious)
						{
							for(int i = pos; i <= TranslationGrid.MouseMultiSelectPrevious; i++)
							{
								TranslationGrid.SelectRow(i, i <= TranslationGrid.MouseMultiSelectStart);
							}
						}
						if(pos > TranslationGrid.MouseMultiSelectStart && pos < TranslationGrid.MouseMultiSelectPrevious)
						{
							for(int i = pos+1; i <= TranslationGrid.MouseMultiSelectPrevious; i++)
							{
								TranslationGrid.SelectRow(i, i == TranslationGrid.MouseMultiSelectStart);
							}
						}

						if(pos < TranslationGrid.MouseMultiSelectStart && pos > TranslationGrid.MouseMultiSelectPrevious)
						{
							for(int i = TranslationGrid.MouseMultiSelectPrevious; i <= pos - 1; i++)
							{
								TranslationGrid.SelectRow(i, i == TranslationGrid.MouseMultiSelectStart);
							}
						}

						// The current position is stored so the next move only has to handle the
						// difference.
						TranslationGrid.MouseMultiSelectPrevious = pos;
					}
				}
			}
		}

		/// <summary>
		/// Mouse down event handler, active for the line denoting the index of a row.
		/// Implements multi-selection support.
		/// </summary>
		/// <param name="sender">The object that generated the event</param>
		/// <param name="e">Arguments of the event</param>
		private void lblIndex_MouseDown(object sender, MouseEventArgs e)
		{
			// we must not touch the multiselection while the right mouse roaming around beacause that's annoying
			if(e.Button == MouseButtons.Right)
				return;

			int prevActiveRow = TranslationGrid.ActiveRow;

			bool ctrlPressed = (Control.ModifierKeys & Keys.Control)== Keys.Control;
			bool shiftPressed = (Control.ModifierKeys & Keys.Shift)== Keys.Shift;
			bool initialRowSelectionState = IsSelected();
			if( !shiftPressed )
			{
				TranslationGrid.ShiftMultiSelectStart = -1;
			}

			bool prevShiftState = false;
			// The grid's shift state is set around SetActive so that activation can extend the
			// selection; the earlier value is put back afterwards in pinned layout.
			prevShiftState = TranslationGrid.shiftPressed;

			TranslationGrid.shiftPressed = shiftPressed;

			SetActive(); //lblIndex mouse_down

			if( RentaZo.Common.Application.UserApplicationData.Instance.
				PinEditedSegmentToTheMiddle ) 
			{
				TranslationGrid.shiftPressed = prevShiftState;
				//Converting mouse coordinates to grid coordinates
				mousePoint.X = e.X + ((Control) sender).Left + this.Left;
				mousePoint.Y = e.Y + ((Control) sender).Top + this.Top;
				Control newControlAtMousePos = ((Grid) this.Parent).GetChildAtPoint(mousePoint);

				// The cast assumes the click point lands on a TranslationRow.
				if(((TranslationRow)newControlAtMousePos).SourceIndex != prevActiveRow) 
				{
					// we clicked on a new row
					if(!shiftPressed)
					{
						SetActive();
						TranslationGrid.ClearSelection();
						TranslationGrid.SelectRow(sourceIndex, true);
						TranslationGrid.ShiftMultiSelectStart = sourceIndex;
					}
					else
					{
						// The first shift-click without an anchor takes the previously active row
						// as the anchor, and the range runs from there to this row, both ends
						// included.
						if(TranslationGrid.ShiftMultiSelectStart == -1)
						{
							TranslationGrid.ShiftMultiSelectStart = prevActiveRow;
						}
						TranslationGrid.ClearSelection();
						if(TranslationGrid.ShiftMultiSelectStart > SourceIndex)
						{
							TranslationGrid.SelectRows(SourceIndex, TranslationGrid.ShiftMultiSelectStart-SourceIndex+1);
						}
						else
						{
							TranslationGrid.SelectRows(TranslationGrid.ShiftMultiSelectStart, SourceIndex-TranslationGrid.ShiftMultiSelectStart+1);
						}
					}
				}
				else 
				{
					if(!shiftPressed)
					{
						SetActive();
						TranslationGrid.ClearSelection();
						TranslationGrid.SelectRow(sourceIndex, true);
						TranslationGrid.ShiftMultiSelectStart = sourceIndex;
					}
					else
					{
						// A shift-click on the active row grows the selection out from its far
						// end; a click inside the current selection changes nothing.
						if(TranslationGrid.SelectedRows.Count > 0)
						{
							if(sourceIndex < TranslationGrid.SelectedRows[0])
							{
								// selects downwards from the end of selection	
								int tmp = TranslationGrid.SelectedRows[TranslationGrid.SelectedRows.Count-1];
								TranslationGrid.ClearSelection();
								TranslationGrid.SelectRows(sourceIndex, tmp-sourceIndex+1);
								TranslationGrid.ShiftMultiSelectStart = tmp;
							}
							else if(sourceIndex > TranslationGrid.SelectedRows[TranslationGrid.SelectedRows.Count-1])
							{
								// selects upwards from the beginning of selection
								int tmp = TranslationGrid.SelectedRows[0];
								TranslationGrid.ClearSelection();
								TranslationGrid.SelectRows(tmp, sourceIndex-tmp+1);
								TranslationGrid.ShiftMultiSelectStart = tmp;							
							}
						}
					}
				}
			}
			else
			{
				// === NON-PINNED LAYOUT MULTISELECT ===

				int oldSelectedRowsCount = TranslationGrid.SelectedRows.Count;
				// Without Ctrl or Shift, and with no drag in progress, the click starts a new
				// selection.
				int previouslySelected = TranslationGrid.PreviouslySelected; // cache the index

				if(TranslationGrid.MouseMultiSelectStart < 0 && !ctrlPressed && !shiftPressed)
					TranslationGrid.ClearSelection();

				if( !shiftPressed )
				{
					if(!ctrlPressed)
						SetActive(); //lblIndex mouse_down

					// A single-row click or a Ctrl-click toggles this row; clicking one row of a
					// larger selection selects it without toggling it off.
					bool isInActualSelectionProcess =
						oldSelectedRowsCount <= 1 && !ctrlPressed // we are just clicking the rows
						// we have just clicked to extend a multiselection
						|| ctrlPressed;
			
					TranslationGrid.SelectRow(sourceIndex, isInActualSelectionProcess ? !initialRowSelectionState : true );
				}
				else
				{
					if (TranslationGrid.ShiftMultiSelectStart == -1)
					{
						TranslationGrid.ShiftMultiSelectStart = prevActiveRow;
					}
					TranslationGrid.ClearSelection();
					if (TranslationGrid.ShiftMultiSelectStart	 > SourceIndex)
					{
						TranslationGrid.SelectRows(SourceIndex, TranslationGrid.ShiftMultiSelectStart - SourceIndex + 1);
					}
					else
					{
						TranslationGrid.SelectRows(TranslationGrid.ShiftMultiSelectStart, SourceIndex-TranslationGrid.ShiftMultiSelectStart + 1);
					}
				}

				// Every non-right click on the index label starts a drag anchored at this row.
				TranslationGrid.MouseMultiSelectStart = sourceIndex;
				TranslationGrid.MouseMultiSelectPrevious = sourceIndex;
			}
		}
	}
}
