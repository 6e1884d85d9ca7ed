/*
 * A Windows Forms grid that shows translation segments as rows, each a TranslationRow control with
 * a source and a target cell, built on GridContainer. CreateRow subscribes each row's events to
 * private row_ handlers, and DisposeRow removes the same set. Those handlers update shared grid
 * state, such as the active column, the row-range selection held by Sel1 and data binder
 * notifications, and then re-raise the grid's public events. Mouse messages either go to text
 * editing or turn into a row-range drag selection, and caret overflow at a row edge moves
 * activation to the neighbouring row. Global graphics and appearance notifications are subscribed
 * in the constructor and released in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.Doc;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using Language = RentaZo.Languages.Language;
using TranslationRow = RentaZo.Translation.TranslationRowControl;
using TranslationRowData = RentaZo.Translation.TranslationGridData;

namespace RentaZo.Translation.Legacy
{
	[DesignerCategory("Component")]
	public partial class TranslationGridEx : GridContainer<TranslationRowData, TranslationRow>, ISel1PolicyHost<TranslationRowData, TranslationRow>, IPreviewPolicyHost
	{
		public delegate void ForceSaveActiveRowHandler();
		public delegate void InsertionShortcutPressedHandler(int shortcutNum);
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e);
		/// <summary>
		/// Becomes true once a mouse drag turns into a row-range selection and stays true until
		/// mouse up, so later moves keep extending the range even when the mouse is no longer far
		/// outside the captured row.
		/// </summary>
		private bool _rowSelection;
		public delegate void PosFormatChangedHandler();
		public delegate void SignalHighlightDoubleClickHandler(int row, int HL, int combinedTextPos);
		public delegate void SelectionChangedHandler();
		public delegate void TargetUndoRedoChangedHandler(int row);
		public delegate void ColumnChangedHandler();
		public delegate void EscPressedHandler();
		/// <summary>
		/// Stored so that rows built later in CreateRow get the same setting as rows that already
		/// exist.
		/// </summary>
		private bool showHilites;
		public delegate void TargetSpellingCompleteHandler(int displayRowNum, bool isActiveRow, IEditBox targetCell);
		public delegate void StateChangedToEditedHandler();
		/// <summary>
		/// The language fields are read whenever rows are created and graphics providers are
		/// fetched; their setters only store the value, so existing rows pick up a change only on
		/// rebinding or on a graphics change notification.
		/// </summary>
		private Language srcLang;
		private Language trgLang;
		private Sel1Policy<TranslationRowData, TranslationRow> sel1;
		public Sel1Policy<TranslationRowData, TranslationRow> Sel1 { get { return sel1; } }
		public event ForceSaveActiveRowHandler ForceSaveActiveRow;
		public event InsertionShortcutPressedHandler InsertionShortcut;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event StateChangedToEditedHandler StateChangedToEdited;
		public event TargetUndoRedoChangedHandler TargetUndoRedoChanged;
		public event ColumnChangedHandler ColumnChanged;
		public event EscPressedHandler EscPressed;
		public event TargetSpellingCompleteHandler TargetSpellingComplete;
		public event SignalHighlightDoubleClickHandler SignalHighlightDoubleClick;

		/// <summary>
		/// Copied onto each new row's target cell in CreateRow; assigning it later does not reach
		/// rows that already exist.
		/// </summary>
		public global::EditBox.IAutoCorrectEnvironment AutoCorrectEnvironment;

		#region Control Members
		/// <summary>
		/// Row number where a sunk mouse down happened, or -1 for no capture; it is reset on mouse
		/// up or as soon as the mouse moves over a different row.
		/// </summary>
		int _capture = -1;
		SourceOrTarget activeColumn = SourceOrTarget.Target;
		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Sel1 is created right after InitializeComponent because row handlers and binding code
		/// read it. The handlers are attached to events reached through the type name rather than
		/// an instance, so they hold this grid until Dispose removes them.
		/// </summary>
		public TranslationGridEx()
		{
			InitializeComponent ();
			sel1 = new Sel1Policy<TranslationRowData, TranslationRow> (this);
			activeColumn = SourceOrTarget.Target;
			TheGridGraphicsProvider.GridGraphicsChanged += new TheGridGraphicsProvider.GridGraphicsChangedHandler (onTranslationGridGraphicsChanged);
			TranslationGridAppearance.TranslationGridAppearanceChanged += new TranslationGridAppearance.TranslationGridAppearanceChangedHandler (onTranslationGridAppearanceChanged);
		}

		/// <summary>
		/// A fresh delegate instance is enough to unsubscribe, because delegates compare equal by
		/// target and method.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if ( disposing && ( components != null ) ) {
				components.Dispose ();
				TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler (onTranslationGridGraphicsChanged);
				TranslationGridAppearance.TranslationGridAppearanceChanged -= new TranslationGridAppearance.TranslationGridAppearanceChangedHandler (onTranslationGridAppearanceChanged);
				if ( AutoCorrectEnvironment != null ) {
					AutoCorrectEnvironment = null;
				}
			}
			base.Dispose ( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.Font;
		}
		#endregion

		/// <summary>
		/// Returns whether the row's Dirty flag is raised.
		/// </summary>
		/// <param name="rowNumber"></param>
		public bool IsRowDirtyInView(int rowNumber)
		{
			// A null slot means no row control exists for that index, which counts as not dirty;
			// the index must still be within _items.
			if ( _items[rowNumber] == null ) { return false; }
			return _items[rowNumber].Dirty;
		}

		/// <summary>
		/// sel1 is null only before the constructor assigns it, so the check lets this run that
		/// early without failing.
		/// </summary>
		public override void InitEmpty()
		{
			base.InitEmpty();
			if ( Sel1 != null ) {
				Sel1.InitEmpty ();
			}
		}

		#region Properties
		[
		Browsable ( false ),
        DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )
		]
		public SourceOrTarget ActiveColumn
		{
			get { return this.activeColumn; }
			// Setting the property does not raise ColumnChanged; only columnChanged and
			// row_TabPressed raise it.
			set { activeColumn = value; }
		}
		
		[
		Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ShowHilites { set { showHilites = value; for ( int i = 0; i != RowCount; i++ ) { if ( GetRow ( i ) != null ) { GetRow ( i ).ShowHilites = showHilites; } } } }
		#endregion

		/// <summary>
		/// The source provider is requested with (source, target) and the target provider with the
		/// languages swapped. HorizontalRow is updated separately because the index loop does not
		/// reach it, and the layout is recalculated afterwards.
		/// </summary>
		void onTranslationGridGraphicsChanged ()
		{
			for ( int i = 0; i != RowCount; i++ ) {
				if ( GetRow ( i ) != null ) {
					GetRow ( i ).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider ( this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.Gui );
					GetRow ( i ).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider ( this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.Gui );
				}
			}
			if ( HorizontalEdit ) {
				HorizontalRow.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider ( this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.Gui );
				HorizontalRow.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider ( this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.Gui );
			}
			this._RecalcLayout ();
		}

		/// <summary>
		/// Pushes the shared appearance instance to every existing row and the horizontal row, then
		/// recalculates the layout.
		/// </summary>
		void onTranslationGridAppearanceChanged ()
		{
			for ( int i = 0; i != RowCount; i++ ) {
				if ( GetRow ( i ) != null ) {
					GetRow ( i ).AppearanceOptions = TranslationGridAppearance.Instance;
				}
			}
			if ( HorizontalEdit ) {
				HorizontalRow.AppearanceOptions = TranslationGridAppearance.Instance;
			}
			this._RecalcLayout ();
		}

		/// <summary>
		/// Switches the active column only when the given side is the other column. Example: with
		/// Target active, Source switches to Source and raises ColumnChanged, while Target or None
		/// leaves it unchanged.
		/// </summary>
		void columnChanged ( SourceOrTargetSide side )
		{
			if (
				side == SourceOrTargetSide.Source && activeColumn == SourceOrTarget.Target 
				||
				side == SourceOrTargetSide.Target && activeColumn == SourceOrTarget.Source
				)
			{
				activeColumn = ( activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source );
				if ( ColumnChanged != null ) {
					ColumnChanged ();
				}
			}
		}

		/// <summary>
		/// Unlike columnChanged, Tab always flips between Source and Target.
		/// </summary>
		private void row_TabPressed ( Control sender )
		{
			activeColumn = ( activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source );
			if ( ColumnChanged != null ) {
				ColumnChanged ();
			}
		}

		/// <summary>
		/// Rows query the grid for the active column, so all rows share the same one.
		/// </summary>
		private SourceOrTarget row_GetActiveColumn ()
		{
			return this.activeColumn;
		}

		private void row_InsertionShortcut ( int shortcutNum )
		{
			if ( InsertionShortcut != null ) {
				InsertionShortcut ( shortcutNum );
			}
		}

		private void row_ForceSaveData ()
		{
			ForceSaveActiveRow ();
		}

		/// <summary>
		/// The data binder must be a TranslationGridDataBinder; it receives the row number and that
		/// row's data.
		/// </summary>
		private void row_WarningsChanged ( int rowNumber )
		{
			(dataBinder as TranslationGridDataBinder).OnWarningsChanged ( rowNumber, this.GetRow ( rowNumber ).Data );
		}

        private void row_StateChangedToEdited(Control sender)
        {
            if (StateChangedToEdited != null)
            {
                StateChangedToEdited();
            }
        }

        #region [INavigationHost]

		/// <summary>
		/// Before the next row is activated, the view scrolls one row when PinTM is set, when
		/// anchored at the bottom with the active row at the anchor, or when the active row touches
		/// the panel bottom. &amp;&amp; binds tighter than ||. At the last row nothing happens, yet
		/// true is still returned.
		/// </summary>
		public bool NextSegment ()
		{
			if ( ActiveRowNum != RowCount - 1 )
			{
				ActiveRow.Active = false;
				if ( PinTM || !AnchorTop && ActiveRowNum == AnchorIX || ActiveRow.Bottom == Panel1.Height )
				{
					DownOne ();
				}
				ActivateRow ( ActiveRowNum + 1 );
				Sel1.ClearSelection ();
			}
			return true;
		}

		/// <summary>
		/// Mirrors NextSegment: it scrolls up when PinTM is set, when anchored at the top with the
		/// active row at the anchor, or when the active row touches the panel top, and it does
		/// nothing at row 0.
		/// </summary>
		public bool PrevSegment ()
		{
			if ( ActiveRowNum != 0 )
			{
				ActiveRow.Active = false;
				if ( PinTM || AnchorTop && ActiveRowNum == AnchorIX || ActiveRow.Top == 0 )
				{
					UpOne ();
				}
				ActivateRow ( ActiveRowNum - 1 );
				Sel1.ClearSelection ();
			}
			return true;
		}

		#endregion

		/// <summary>
		/// The grid's own navigation gets the key first. Sel1 then receives the old and new active
		/// row numbers whether or not the key was processed, so keyboard selection tracks any move.
		/// External GridNavigationKey subscribers are asked only when the base did not process it.
		/// </summary>
		private bool row_GridNavigationKey ( KeyEventArgs e, bool test )
		{
			int oldActiveRowNum = this.ActiveRowNum;
			bool processed = this.OnGridNavigationKey ( e, test );
			Sel1.HandleKeyBoardSelection ( oldActiveRowNum, this.ActiveRowNum );
			if ( processed )
			{
				return true;
			}
			if ( GridNavigationKey != null )
			{
				return GridNavigationKey (e);
			}
			return false;
		}

		private void row_PosFormatChanged ()
		{
			// While the right button is held the selection is kept, so the context menu shown on
			// right mouse up still sees it.
			if ( ( Control.MouseButtons & MouseButtons.Right ) != MouseButtons.Right ) {
				Sel1.ClearSelection ();
			}
			if ( PosFormatChanged != null ) {
				PosFormatChanged ();
			}
		}

		private void row_SelectionChanged ( )
		{
			if ( SelectionChanged != null ) {
				SelectionChanged ( );
			}
		}

		/// <summary>
		/// The binder records the undo item for the sender's row before subscribers are told which
		/// row changed.
		/// </summary>
		private void row_UndoRedoChanged ( System.Windows.Forms.Control sender, IRowUndoRedoItem urItem )
		{
			TranslationRow row = sender as TranslationRow;
			( dataBinder as TranslationGridDataBinder ).RowUndoRedo ( row.RowNumber, urItem );
			if ( TargetUndoRedoChanged != null )
			{
				TargetUndoRedoChanged ( row.RowNumber );
			}
		}

		private void row_TargetSpellingComplete ( System.Windows.Forms.Control sender )
		{
			TranslationRow row = sender as TranslationRow;
			// The row may already be disposed when spelling finishes, so nothing is reported for
			// it.
			if ( row.IsDisposed )
				return;
			if ( TargetSpellingComplete != null )
			{
				TargetSpellingComplete ( row.RowNumber, row.Active, row.TargetCell );
			}
		}

		private void row_SignalHighlightDoubleClick ( System.Windows.Forms.Control sender, int HL, int combinedTextPos )
		{
			TranslationRow row = sender as TranslationRow;
			if ( SignalHighlightDoubleClick != null )
			{
				SignalHighlightDoubleClick ( row.RowNumber, HL, combinedTextPos );
			}
		}

		/// <summary>
		/// Every subscription made here has a matching removal in DisposeRow; keep the two lists in
		/// step. Graphics providers are assigned in InitRowFromData, not here.
		/// </summary>
		protected override TranslationRow CreateRow ()
		{
			TranslationRow row = new TranslationRow ( new LanguagePair ( srcLang, trgLang ) );
			row.AppearanceOptions = TranslationGridAppearance.Instance;
			row.ShowHilites = showHilites;
			row.TabPressed += new TabPressedHandler ( row_TabPressed );
			row.ForceSaveData += new IRowForceSaveDataHandler ( row_ForceSaveData );
			row.GetActiveColumn += new TranslationRow.GetActiveColumnEventHandler ( row_GetActiveColumn );
			row.InsertionShortcut += new TranslationRow.InsertionShortcutPressedHandler ( row_InsertionShortcut );
			row.GridNavigationKey += new TranslationRow.GridNavigationKeyHandler ( row_GridNavigationKey );
			row.CaretRunOutAtTop += new TranslationRow.CaretRunOutAtTopHandler ( OnCaretRunOutAtTop );
			row.CaretRunOutAtBottom += new TranslationRow.CaretRunOutAtBottomHandler ( OnCaretRunOutAtBottom );
			row.PosFormatChanged += new TranslationRow.PosFormatChangedHandler ( row_PosFormatChanged );
			row.SelectionChanged += new TranslationRow.SelectionChangedHandler ( row_SelectionChanged );
			row.UndoRedoChanged += new TranslationRow.UndoRedoChangedHandler ( row_UndoRedoChanged );
			row.WarningsChanged += new TranslationRow.WarningsChangedHandler ( row_WarningsChanged );
            row.StateChangedToEdited += new TranslationRow.StateChangedToEditedHandler(row_StateChangedToEdited);
			row.TargetCell.AutoCorrectEnvironment = AutoCorrectEnvironment;
			row.TargetSpellingComplete += new TranslationRow.TargetSpellingCompleteHandler ( row_TargetSpellingComplete );
			row.SignalHighlightDoubleClick += new TranslationRow.SignalHighlightDoubleClickHandler ( row_SignalHighlightDoubleClick );
			return row;
		}

		// Part of GridContainer's grid design responsibility (that is, CreateRow initializes the row graphically
		// and InitRowFromData does the actual binding to the data). Hence the name of the method.
		protected override void InitRowFromData ( TranslationRow row )
        {
			// Providers are fetched again on each binding, so language changes take effect when
			// rows are rebound.
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider ( this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.Gui );
                        row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider ( this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.Gui );

			row.AppearanceOptions = TranslationGridAppearance.Instance;

			( (IEditSpellingSink)row.TargetCell ).SpellingProvider = spellingProvider;
			// The selection range is inclusive. Example: with selection 3 to 5, row 4 and row 5
			// are selected and row 6 is not.
			row.Selected = row.RowNumber >= Sel1.SelectionStart && row.RowNumber <= Sel1.SelectionEnd;
		}

		// Columns might be exchangeable, thus the binding between a column and TargetTextEditBox control might
		// not hold any more.
		protected override void DeInitRowFromData ( TranslationRow row )
		{
			( (IEditSpellingSink)row.TargetCell ).SpellingProvider = null;
		}

		// Should be in sync with CreateRow
		protected override void DisposeRow ( TranslationRow row )
		{
			row.ForceSaveData -= new IRowForceSaveDataHandler ( row_ForceSaveData );
			row.TabPressed -= new TabPressedHandler ( row_TabPressed );
			row.GetActiveColumn -= new TranslationRow.GetActiveColumnEventHandler ( row_GetActiveColumn );
			row.InsertionShortcut -= new TranslationRow.InsertionShortcutPressedHandler ( row_InsertionShortcut );
			row.GridNavigationKey -= new TranslationRow.GridNavigationKeyHandler ( row_GridNavigationKey );
			row.CaretRunOutAtTop -= new TranslationRow.CaretRunOutAtTopHandler ( OnCaretRunOutAtTop );
			row.CaretRunOutAtBottom -= new TranslationRow.CaretRunOutAtBottomHandler ( OnCaretRunOutAtBottom );
			row.PosFormatChanged -= new TranslationRow.PosFormatChangedHandler ( row_PosFormatChanged );
			row.SelectionChanged -= new TranslationRow.SelectionChangedHandler ( row_SelectionChanged );
			row.UndoRedoChanged -= new TranslationRow.UndoRedoChangedHandler ( row_UndoRedoChanged );
			row.WarningsChanged -= new TranslationRow.WarningsChangedHandler ( row_WarningsChanged );
            row.StateChangedToEdited -= new TranslationRow.StateChangedToEditedHandler(row_StateChangedToEdited);
			row.TargetCell.AutoCorrectEnvironment = null;
			row.TargetSpellingComplete -= new TranslationRow.TargetSpellingCompleteHandler ( row_TargetSpellingComplete );
			( (IEditSpellingSink)row.TargetCell ).SpellingProvider = null;
			row.SignalHighlightDoubleClick -= new TranslationRow.SignalHighlightDoubleClickHandler ( row_SignalHighlightDoubleClick );
			row.Dispose ();
		}

		/// <summary>
		/// Base rules are checked first; after that, rows cannot be inserted or removed while any
		/// row selection exists, and msg gives the reason.
		/// </summary>
		protected override bool ChangeItemCountAllowed ( out string msg )
		{
			if ( !base.ChangeItemCountAllowed ( out msg ) ) {
				return false;
			}
			if ( !Sel1.EmptySelection ) {
				msg = "Cannot insert/remove rows if there is a selection";
				return false;
			}
			return true;
		}
		
		#region Properties
		[
		Browsable ( false ),
        DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )
		]
		public Language SrcLang { set { srcLang = value; } }
		[
		Browsable ( false ),
        DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )
		]
		public Language TrgLang { set { trgLang = value; } }
		#endregion

		/// <summary>
		/// The side under the drop point is found before the base drop runs, and the active column
		/// then switches to that side if it differs.
		/// </summary>
		protected override void OnDragDrop(object sender, DragEventArgs drgevent, bool sink)
		{
			SourceOrTargetSide side = SideBelow ( PointToClient ( new Point ( drgevent.X, drgevent.Y ) ) );
			base.OnDragDrop (sender, drgevent, sink);
			columnChanged (side);
		}

		protected override void OnDragOver(object sender, DragEventArgs drgevent, bool sink)
		{
			base.OnDragOver (sender, drgevent, sink);
		}

		/// <summary>
		/// Finds the row under a grid-client point, falling back to the horizontal editing row when
		/// no listed row is there. The point is converted to screen and then to row coordinates
		/// before the row names the side. With no row, the result is None.
		/// </summary>
		public SourceOrTargetSide SideBelow ( Point p )
		{
			SourceOrTargetSide side = SourceOrTargetSide.None;
			TranslationRow rowBelow = null;
			int index = ItemBelowIX ( p );
			if ( index != -1 )
			{
				rowBelow = GetRow ( index );
			}
			else if ( HorizontalEdit )
			{
				rowBelow = HorizontalRow;
			}
			if ( rowBelow != null )
			{
				Point rowPoint = rowBelow.PointToClient ( PointToScreen ( p ) );
				side = rowBelow.SideBelow ( rowPoint );
			}
			return side;
		}

		/// <summary>
		/// The side is worked out before any processing, so a later mouse down can switch the
		/// column to where the press landed.
		/// </summary>
		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			TranslationRow row = (sender as TranslationRow);
			SourceOrTargetSide side = SideBelow (e.Location);
			// If the click is not below a row directly, forget the whole business.
			if ( row == null )
			{
				return true;
			}
			// If we get a MouseDown message, we should either hide the caret (if we're not ready for a mouse binding)
			// or disable mouse selection (if we don't need the caret)

			if ( m == MouseSB.Msg.Down )
			{
				if ( sink && row != null )
				{
					// On a sunk mouse down the active edit box's caret is suppressed before the
					// base handles the message.
					row.ActiveEB.SupressCaret = true;
				}
			}
			if ( base.OnMouseMsg (sender, ref e, m, sink ) )
			{
				return false;
			}
			if ( IsDisposed ) 
				return true;

			// Sink mouse messages
			if ( sink )
			{
				// This is a MouseDown message. Let's hope it goes into the target column.
				if ( m == MouseSB.Msg.Down )
				{
					columnChanged ( side );
					// Records where the press started, so later moves can tell whether the mouse
					// left this row.
					_capture = row.RowNumber;
				}
				if ( m == MouseSB.Msg.Move )
				{
					// Be sure the cursor is OK, and clear the old selection
					Cursor = ( _capture != -1 ? MouseSB.Data.Instance.selCursor : Cursors.Arrow );
					if ( row.RowNumber != _capture )
					{
						_capture = -1;
					}

					// Start a row selection bullshit only if this was an out-of-row click and the
					// mouse is below or above the row's top/bottom line by more than the row
					// height, so it's really, really beneath the row.
					if ( _capture != -1 && row != HorizontalRow )
					{
						Point mouse = e.Location;
						// Re-enable autoscrolling if the mouse hits certain boundaries
						if ( ( mouse.Y >= Math.Min ( Panel1.Top + 25, ( Panel1.Top + Panel1.Bottom ) / 2 ) && 
							mouse.Y <= Math.Max ( Panel1.Bottom - 25, ( Panel1.Top + Panel1.Bottom ) / 2 ) )
							|| mouse.Y < Panel1.Top + 3 || 
							mouse.Y > Panel1.Bottom - 3 )
						{
							DisableAutoScroll = false;
						}
						// If autoscroll should be enabled, do it if the mouse moves far enough out of the panel.
						if ( !DisableAutoScroll )
						{
							// Scrolls one row when the mouse is within 10 pixels of the top or
							// bottom. Example: with Panel1 from 0 to 400, Y below 10 scrolls up
							// and Y above 390 scrolls down; in a 16-pixel panel the limit becomes
							// the midpoint, 8.
							if ( mouse.Y < Math.Min ( Panel1.Top + 10, ( Panel1.Top + Panel1.Bottom ) / 2 ) )
							{
								UpOne ();
							}
							if ( mouse.Y > Math.Max ( Panel1.Bottom - 10, ( Panel1.Top + Panel1.Bottom ) / 2 ) )
							{
								DownOne ();
							}
						}
						// Determine where the mouse has hit now.
						int clickedRow = ItemBelowIX ( mouse );
						// Only if there is a row below the mouse.
						if ( clickedRow != -1 )
						{
							int rowHeight = row.SourceCell.LineHeight;
							// The mouse counts as outside when it is over a different row and more
							// than one source line height beyond the captured row. Example:
							// capture bounds 100 to 140 and line height 20 give Y above 160 or
							// below 80.
							bool outside = _capture != clickedRow && ( mouse.Y > GetRow ( _capture ).Bounds.Bottom + rowHeight || mouse.Y < GetRow ( _capture ).Bounds.Top - rowHeight );
							if ( clickedRow != -1 )
							{
								if ( outside || _rowSelection )
								{
									_rowSelection = true;
									row.ClearTextSelection ();
									// Text selection is dropped and the rows from the sender row
									// to the row under the mouse become the selection; returning
									// here skips the rest of the handling.
									Sel1.SetSelectedRange ( row.RowNumber, clickedRow );
									return true;
								}
							}
						}
					}
				}
				if ( m == MouseSB.Msg.Up )
				{
					// Mouse up ends both the capture and the row-range drag.
					_capture = -1;
					_rowSelection = false;
					if ( e.Button == MouseButtons.Right )
					{
						// A right click on a row outside the selection clears it, so the menu
						// never acts on a selection the click was not part of.
						if ( !row.Selected )
						{
							Sel1.ClearSelection ();
						}
						if ( this.ContextMenuStrip != null )
						{
							// e.Location is in grid client coordinates, so it is converted to
							// screen coordinates for the menu.
							this.ContextMenuStrip.Show ( PointToScreen ( e.Location ) );
						}
					}
					return false;
				}
			}
			else if ( m == MouseSB.Msg.Down && e.Button == MouseButtons.Left )
			{
				// A click on the row label changes the selection, with Shift extending it, and
				// activates the clicked row only if the active row falls outside the resulting
				// selection. Any other left click clears the selection and activates the clicked
				// row.
				if ( row.LblClicked )
				{
					Sel1.SelectionClick ( row.RowNumber, Control.ModifierKeys == Keys.Shift );
					if ( ActiveRowNum < Sel1.SelectionStart || ActiveRowNum > Sel1.SelectionEnd )
						ActivateRow ( row.RowNumber );
				}
				else
				{
					Sel1.ClearSelection ();
					ActivateRow ( row.RowNumber );
				}
			}
			return false;
		}

		/// <summary>
		/// Set the control's focus to the active row's Target field.
		/// </summary>
		public override void FocusActiveRow()
		{
			// Only a visible active row receives focus; otherwise the grid takes focus itself, so
			// focus never goes to a row scrolled out of view.
			if ( ActiveRowNum != -1 && RowCount > 0
				&& ActiveRowNum >= FirstVisibleRow && ActiveRowNum <= LastVisibleRow )
			{
				ActiveRow.FocusItem ();
			}
			else
			{
				Focus ();
			}
		}

		/// <summary>
		/// Moving the caret up past a row's first line activates the row above, except for the
		/// horizontal row and row 0. Unlike PrevSegment, PinTM stops the scroll here. The simulated
		/// click keeps the caret's x and lands YBorder above the row's bottom, on its last line.
		/// </summary>
		public void OnCaretRunOutAtTop ( Control sender, int x )
		{
			TranslationRow actRow = sender as TranslationRow;
			if ( actRow.Horizontal ) 
				return;
			int index = actRow.RowNumber;
			if ( index != 0 )
			{
				actRow.ActiveEB.SupressCaret = true;
				if ( !PinTM && ( AnchorTop && index == AnchorIX || actRow.Top == 0 ) )
				{
					UpOne ();
				}
				TranslationRow row = GetRow ( index - 1, true );
				row.ActiveEB.SupressCaret = true;
				row.SimulateClick ( x, row.Height - row.ActiveEB.YBorder );
				ActiveRowNum = index - 1;
				// The selection is told about the move from index to index minus 1, as with grid
				// navigation keys.
				Sel1.HandleKeyBoardSelection ( index, index - 1 );

			}
		}

		public override void OnEBKeyPressed(object sender, KeyEventArgs e)
		{
			// Escape is consumed only when someone subscribes to EscPressed; otherwise it goes to
			// the base like any other key.
			if ( e.KeyCode == Keys.Escape && EscPressed != null )
			{
				EscPressed ();
			}
			else
			{
				base.OnEBKeyPressed(sender, e);
			}
		}

		/// <summary>
		/// Mirrors OnCaretRunOutAtTop for the last line: the row below is clicked at YBorder from
		/// its top, so the caret lands on its first line. No move happens from the last row.
		/// </summary>
		public void OnCaretRunOutAtBottom ( Control sender, int x )
		{
			TranslationRow actRow = sender as TranslationRow;
			if ( actRow.Horizontal ) 
				return;
			int index = actRow.RowNumber;
			if ( index != RowCount - 1 )
			{
				actRow.ActiveEB.SupressCaret = true;
				if ( !PinTM && ( !AnchorTop && index == AnchorIX || actRow.Bottom == Panel1.Height ) )
				{
					DownOne ();
				}
				TranslationRow row = GetRow ( index + 1, true );
				row.ActiveEB.SupressCaret = true;
				row.SimulateClick ( x, row.ActiveEB.YBorder );
				ActiveRowNum = index + 1;
				Sel1.HandleKeyBoardSelection ( index, index + 1 );
			}
		}

		/// <summary>
		/// Setting the value refreshes the horizontal row's Selected flag from the inclusive Sel1
		/// range, as InitRowFromData does for listed rows.
		/// </summary>
		protected int Horizontal
		{
			get
			{
				return horizontal;
			}
			set
			{
				horizontal = value;
				if ( HorizontalRow != null )
				{
					HorizontalRow.Selected = HorizontalRow.RowNumber >= Sel1.SelectionStart && HorizontalRow.RowNumber <= Sel1.SelectionEnd;
				}
			}
		}

		/// <summary>
		/// Removes the control associated with the source (so that we can use it in properties dialog).
		/// </summary>
		public void ExitEditSourceMode ()
		{
			if ( HorizontalEdit )
				HorizontalRow.ExitEditSourceMode ();
			// The i >= 0 test ends the loop at once when FirstVisibleRow is -1, that is, when no
			// row is visible.
			for ( int i = FirstVisibleRow;i >= 0 && i <= LastVisibleRow; i++ )
				this._items [i].ExitEditSourceMode ();
		}

		internal void SwallowKeyboardInput ()
		{
			// -1 means no visible rows. Disposed or missing rows are skipped, and only visible
			// rows are affected.
			if ( FirstVisibleRow == -1 )
				return;
			
			for ( int i = FirstVisibleRow;i <= LastVisibleRow; i++)
			{
				TranslationRow row = GetRow ( i, false );
				if ( row != null && !row.IsDisposed ) {
					row.SwallowKeyboardInput ();
				}
			}
		}

		internal void ProcessKeyboardInput ()
		{
			// Counterpart of SwallowKeyboardInput for the same visible range.
			if ( FirstVisibleRow == -1 )
				return;
			
			for ( int i = FirstVisibleRow;i <= LastVisibleRow; i++)
			{
				TranslationRow row = GetRow ( i, false );
				if ( row != null && !row.IsDisposed ) {
					row.ProcessKeyboardInput ();
				}
			}
		}

		private ActiveSpellingProvider spellingProvider;
		/// <summary>
		/// Only visible rows are updated at once; other rows get the provider when InitRowFromData
		/// binds them.
		/// </summary>
		public ActiveSpellingProvider SpellingProvider
		{
			set
			{
				spellingProvider = value;
				if ( FirstVisibleRow == -1 )
					return;
			
				for ( int i = FirstVisibleRow;i <= LastVisibleRow; i++)
				{
					TranslationRow row = GetRow ( i, false );
					if ( row != null )
					{
						if ( spellingProvider == null )
						{
							( (IEditSpellingSink)row.TargetCell ).SpellingProvider = null;
							// A null provider also detaches spelling completion from the row.
							row.TargetSpellingComplete -= new TranslationRow.TargetSpellingCompleteHandler ( row_TargetSpellingComplete );
						}
						else
						{
							( (IEditSpellingSink)row.TargetCell ).SpellingProvider = value;
							// Removing before adding keeps exactly one subscription even if the
							// row already had one, and removing a handler that was not attached
							// has no effect.
							row.TargetSpellingComplete -= new TranslationRow.TargetSpellingCompleteHandler ( row_TargetSpellingComplete );
							row.TargetSpellingComplete += new TranslationRow.TargetSpellingCompleteHandler ( row_TargetSpellingComplete );
						}
					}
				}
			}
		}

		public void FinishSpelling ( int rowIX )
		{
			// Any exception is passed to the application's exception handler instead of reaching
			// the caller.
			try
			{
				TranslationRow row = GetRow ( rowIX, false );
				if ( row != null && !row.IsDisposed && row.TargetCell.HasSpellingProvider )
				{
					row.TargetCell.SpellcheckRemainingItems ();
				}
			}
			catch ( Exception e )
			{
				RentaZo.Common.Application.ExceptionHandler.Instance.Process ( e );
			}
		}

		public void EnterEditSourceMode ()
		{
			// The column is set through the property, so ColumnChanged is not raised; an active
			// row must exist.
			ActiveColumn = SourceOrTarget.Source;
			ActiveRow.EnterEditSourceMode ();
		}

		public void SetToPreviewSegment ( int ix )
		{
			// Clears the selection, returns to the Target column, and activates row ix through the
			// ActiveRowNum property.
			Sel1.ClearSelection ();
			ActiveColumn = SourceOrTarget.Target;
			ActiveRowNum = ix; 
		}
	}
}
