/*
 * Hosts a scrolling list of translation rows, each with a source and a target edit box, on top of
 * the generic GridContainer. It also keeps the grid-wide state the rows consult: active column,
 * comment tool, mark mode, languages, spelling provider, and the row selection held by Sel1Policy.
 * CreateRow wires each new row's events to the private row_ handlers, which either update that
 * state or re-raise a grid-level event; DisposeRow detaches the same set. InitRowFromData and
 * DeInitRowFromData rebind recycled rows to data. Mouse messages pass through OnMouseMsg, which
 * drives selection, column switching, context menus and the Pinned relocation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.Application;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Languages;
using RentaZo.Translation.Spelling;
using RentaZo.Utils.Gui;

using EditBox = RentaZo.Controls.EditBox;

namespace RentaZo.Translation
{
	/// <summary>
	/// The grid is its own selection-policy host: the constructor hands this instance to
	/// Sel1Policy, which then reads and activates rows through the grid.
	/// </summary>
	[DesignerCategory("Component"), NonLocalized]
	public class TranslationGridEx
		: GridContainer<TranslationGridData, TranslationRowControl>, ISel1PolicyHost<TranslationGridData, TranslationRowControl>
	{
		/// <summary>
		/// The language pair a row receives is taken from these fields when CreateRow builds it;
		/// graphics providers are fetched from them again on every InitRowFromData and graphics
		/// change.
		/// </summary>
		private RentaZo.Languages.Language srcLang;
		private RentaZo.Languages.Language trgLang;

		public global::EditBox.IAutoCorrectEnvironment AutoCorrectEnvironment;

		/// <summary>
		/// Set on a mouse press over a non-active row in Pinned mode and consumed by the next plain
		/// left-button release, which repositions the cursor and then clears it.
		/// </summary>
		private bool pinnedRelocated;
		/// <summary>
		/// Press position in the pressed row's own coordinates, kept for the drag-and-drop branch
		/// of the Pinned release; Point.Empty means no pending offset.
		/// </summary>
		private Point rowOffset = Point.Empty;

		/// <summary>
		/// Rows do not store this flag; they ask for it through row_HLMarkup, so a change reaches
		/// every row at once. When on, OnMouseMsg skips selection dragging.
		/// </summary>
		private bool commentToolOn = false;
		public bool CommentToolOn
		{
			get { return commentToolOn; }
			set { commentToolOn = value; }
		}

		private bool tooltipsForMarkedText = false;
		public bool TooltipsForMarkedText
		{
			get { return tooltipsForMarkedText; }
			set { tooltipsForMarkedText = value; }
		}

		private int markMode = 0;
		/// <summary>
		/// Chosen, but no change possible yet
		/// <br/>0 = Normal (default value)
		/// <br/>8 = warning
		/// <br/>9 = error
		/// 
		/// </summary>
		public int MarkMode
		{
			get { return markMode; }
			set { markMode = value; }
		}

		/// <summary>
		/// When true, a position change whose new active row falls inside the current selection
		/// leaves the selection intact (see row_PosFormatChanged).
		/// </summary>
		internal bool KeepSelectionIfNewRowIsInRange { get; set; }

		private Sel1Policy<TranslationGridData, TranslationRowControl> sel1;
		public Sel1Policy<TranslationGridData, TranslationRowControl> Sel1
		{
			get { return sel1; }
		}

		/// <summary>
		/// Write-only; it is used on right click, when a spelling provider is set, and in Dispose,
		/// so it has to be assigned before any of these happen.
		/// </summary>
		internal SpellMenu SpellMenu { private get; set; }

		/// <summary>
		/// With test true the handler only reports whether it would handle the key; with test false
		/// it performs the navigation.
		/// </summary>
		public delegate bool GridNavigationKeyHandler(System.Windows.Forms.KeyEventArgs e, bool test);

		public event GridNavigationKeyHandler GridNavigationKey;

		public event RentaZo.Controls.EditBox.TagInsModeDelegate TagInsMode;
		public event RentaZo.Controls.EditBox.TagInsertedOrRemovedDelegate TagInsertedOrRemoved;

		public event Bridarix.Utils.Delegates.SimpleDelegate NotifyToggleLocked;
		public event Bridarix.Utils.Delegates.SimpleDelegateIntParam InsertionShortcut;
		public event Bridarix.Utils.Delegates.SimpleDelegate PosFormatChanged;
		public event Bridarix.Utils.Delegates.SimpleDelegate SelectionChanged;
		public event Bridarix.Utils.Delegates.SimpleDelegate StateChangedToEdited;
		public event Bridarix.Utils.Delegates.SimpleDelegateIntParam TargetUndoRedoChanged;
		public event Bridarix.Utils.Delegates.SimpleDelegate ColumnChanged;
		public event Bridarix.Utils.Delegates.SimpleDelegate EscPressed;
		
		public Action EditSourceModeExited { get; set; }

		#region TargetSpellingComplete event, handler, code

		/// <summary>
		/// Raised only for rows that still exist; disposed rows are filtered out in
		/// row_TargetSpellingComplete.
		/// </summary>
		public delegate void TargetSpellingCompleteHandler(int row, bool isActiveRow, IEditBox targetCell);

		public event TargetSpellingCompleteHandler TargetSpellingComplete;

		#endregion

		#region SignalHighlightDoubleClick event, handler, code

		public delegate void SignalHighlightDoubleClickHandler(int row, int HL, int combinedTextPos);

		public event SignalHighlightDoubleClickHandler SignalHighlightDoubleClick;

		#endregion

		#region SignalCommentsChanged event, handler, code

		public delegate void SignalCommentsChangedHandler();

		public event SignalCommentsChangedHandler SignalCommentsChanged;

		#endregion

		#region OnConflictResolutionPopup (conflict marking), event, handler, code

		public delegate void ConflictResolutionPopupDelegate(int row, Point cursorLocation);

		public event ConflictResolutionPopupDelegate OnConflictResolutionPopup;

		#endregion

		/// <summary>
		/// InitializeComponent runs before Sel1 is created, so overrides called in between must
		/// tolerate a null Sel1.
		/// </summary>
		public TranslationGridEx()
			: base()
		{
			InitializeComponent();
			sel1 = new Sel1Policy<TranslationGridData, TranslationRowControl>(this);
			ActiveColumn = SourceOrTarget.Target;

			// Both are static events, so the handlers keep this grid referenced until Dispose
			// removes them.
			TheGridGraphicsProvider.GridGraphicsChanged += onTranslationGridGraphicsChanged;
			TranslationGridAppearance.TranslationGridAppearanceChanged += onTranslationGridAppearanceChanged;

			// Registers four comment-type cursor modes on a shared instance, each with a label
			// looked up by resource key. The second numbers 9 and 8 are the values MarkMode's
			// summary gives for error and warning.
			MouseSB.Data.Instance.AddCursorMode(
				2, 9,
				RentaZoResourceManager.Instance.GetTrickyString("CommentTypes.Error"),
				TranslationGridAppearance.Instance);
			MouseSB.Data.Instance.AddCursorMode(
				1, 8,
				RentaZoResourceManager.Instance.GetTrickyString("CommentTypes.Warning"),
				TranslationGridAppearance.Instance);
			MouseSB.Data.Instance.AddCursorMode(
				0, 7,
				RentaZoResourceManager.Instance.GetTrickyString("CommentTypes.Information"),
				TranslationGridAppearance.Instance);
			MouseSB.Data.Instance.AddCursorMode(
				3, 10,
				RentaZoResourceManager.Instance.GetTrickyString("CommentTypes.Other"),
				TranslationGridAppearance.Instance);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				// Unhooking from the static events matters: otherwise appearance changes would
				// keep calling into a disposed control.
				TheGridGraphicsProvider.GridGraphicsChanged -= onTranslationGridGraphicsChanged;
				TranslationGridAppearance.TranslationGridAppearanceChanged -= onTranslationGridAppearanceChanged;
				SpellMenu.Dispose();
				AutoCorrectEnvironment = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}



		#region Interoperability methods for external access, e.g. the QA summary

		public bool IsRowDirtyInView(int rowNumber) {
			// Entries of _items stay null for rows whose data has not been loaded, and those count
			// as not dirty.
			if (this._items[rowNumber] == null)    // Lazy data
				return false;
			return this._items[rowNumber].Dirty;
		}

		#endregion Interoperability methods for external access, e.g. the QA summary



		public override void InitEmpty()
		{
			base.InitEmpty();
			// Sel1 is null until the constructor has created it, so the selection reset is skipped
			// before that.
			if (Sel1 != null) Sel1.InitEmpty();
		}


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.Controls.EditBox.IEditBox ActiveEditBox
		{
			get
			{
				// Without an active row there is no edit box, so callers must expect null.
				if (ActiveRow == null) return null;
				return ActiveRow.ActiveEB;
			}
		}

		private SourceOrTarget activeColumn = SourceOrTarget.Target;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SourceOrTarget ActiveColumn
		{
			get { return activeColumn; }
			set
			{
				// ColumnChanged fires only on an actual change, so assigning the current value is
				// silent.
				if (activeColumn != value)
				{
					activeColumn = value;
					if (ColumnChanged != null) ColumnChanged();
				}
			}
		}

		private bool showHilites = false;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowHilites
		{
			// Write-only. The value is stored so rows created later receive it in CreateRow; only
			// rows that currently exist are updated here.
			set
			{
				showHilites = value;
				for (int i = 0; i != RowCount; i++)
				{
					if (GetRow(i) != null) GetRow(i).ShowHilites = showHilites;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITranslationContext TranslationContext { get; set; }

		private void onTranslationGridGraphicsChanged()
		{
			// The rebuild runs through InvokeHelper.SyncInvoke against this control. The source
			// provider takes (srcLang, trgLang) and the target provider the same pair reversed.
			Bridarix.Utils.InvokeHelper.SyncInvoke(this, () => {
				for (int i = 0; i != RowCount; i++)
				{
					if (GetRow(i) != null)
					{
						GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(
							srcLang, trgLang, TheGridGraphicsProvider.Targets.Gui);
						GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(
							trgLang, srcLang, TheGridGraphicsProvider.Targets.Gui);
					}
				}
				// Layout is recalculated only after every existing row has its new providers.
				_RecalcLayout();
			});
		}

		private void onTranslationGridAppearanceChanged()
		{
			// Every existing row gets the shared appearance instance again and refreshes its
			// status control before the single layout pass.
			Bridarix.Utils.InvokeHelper.SyncInvoke(this, () => {
				for (int i = 0; i != RowCount; i++)
					if (GetRow(i) != null)
					{
						GetRow(i).AppearanceOptions = TranslationGridAppearance.Instance;
						GetRow(i).UpdateStatusCtrl();
					}
				_RecalcLayout();
			});
		}

		private void columnChanged(SourceOrTargetSide side)
		{
			// Flips the active column only when the side under the pointer differs from it.
			// Example: active Target and side Source gives Source, raises ColumnChanged and
			// refreshes the active row; side None or the same side changes nothing.
			if (side == SourceOrTargetSide.Source && activeColumn == SourceOrTarget.Target ||
				side == SourceOrTargetSide.Target && activeColumn == SourceOrTarget.Source)
			{
				// The field is written directly, bypassing the property, so ColumnChanged is
				// raised explicitly on the next line.
				activeColumn = activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;
				if (ColumnChanged != null) ColumnChanged();
				ActiveRow.Refresh();
			}
		}

		private void row_TabPressed(System.Windows.Forms.Control sender)
		{
			// Tab always toggles between source and target, with no check of the current side.
			activeColumn = activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;
			if (ColumnChanged != null) ColumnChanged();
			ActiveRow.Refresh();
		}
		private SourceOrTarget row_GetActiveColumn()
		{
			return activeColumn;
		}
		private void row_InsertionShortcut(int shortcutNum)
		{
			if (InsertionShortcut != null) InsertionShortcut(shortcutNum);
		}
		private void row_NotifyToggleLocked()
		{
			if (NotifyToggleLocked != null) NotifyToggleLocked();
		}
		private void row_StateChangedToEdited(Control sender)
		{
			if (StateChangedToEdited != null) StateChangedToEdited();
		}

		private void OnEditSourceModeExited()
		{
			this.EditSourceModeExited?.Invoke();
		}

		private bool row_GridNavigationKey(System.Windows.Forms.KeyEventArgs e, bool test)
		{
			// In test mode no navigation happens, so the old row number is not recorded and the
			// selection is left alone.
			int oldActiveRowNum = -1;
			if (!test) oldActiveRowNum = ActiveRowNum;
			if (OnGridNavigationKey(e, test))
			{
				// Keyboard selection is updated from the row that was active before the move to
				// the one active now.
				if (!test) Sel1.HandleKeyBoardSelection(oldActiveRowNum, ActiveRowNum);
				return true;
			}
			// Keys the grid itself does not handle go to outside subscribers; with none, the key
			// is reported as unhandled.
			if (GridNavigationKey != null)
				return GridNavigationKey(e, test);
			return false;
		}

		private void row_PosFormatChanged()
		{
			// Do not clear selection when right click
			if ((MouseButtons & MouseButtons.Right) != MouseButtons.Right)
			{
				// Example: with KeepSelectionIfNewRowIsInRange set and a selection starting at row
				// 5, moving the active row to row 6 inside it keeps the selection, while moving to
				// row 2 clears it.
				bool keepSelection = KeepSelectionIfNewRowIsInRange &&
				                     !Sel1.EmptySelection &&
				                     IntRange.CreateFromStartLength(Sel1.SelectionStart, Sel1.SelectionLength).Contains(ActiveRowNum);

				if (!keepSelection)
				{
					Sel1.ClearSelection();
				}
			}

			if (PosFormatChanged != null) PosFormatChanged();
		}
		private void row_SelectionChanged()
		{
			if (SelectionChanged != null) SelectionChanged();
		}

		private void row_UndoRedoChanged(Control sender, IRowUndoRedoItem urItem)
		{
			TranslationRowControl row = sender as TranslationRowControl;
			(dataBinder as TranslationGridDataBinder).RowUndoRedo(row.RowNumber, urItem);
			if (TargetUndoRedoChanged != null) TargetUndoRedoChanged(row.RowNumber);
		}

		private void row_TargetSpellingComplete(Control sender)
		{
			TranslationRowControl row = sender as TranslationRowControl;
			// A disposed row's cell is not reported, so no handler sees a dead control.
			if(row.IsDisposed)
				return;

			if (TargetSpellingComplete != null)
				TargetSpellingComplete(row.RowNumber, row.Active, row.TargetCell);
		}

		private void row_SignalHighlightDoubleClick(Control sender, int HL, int combinedTextPos)
		{
			TranslationRowControl row = sender as TranslationRowControl;
			if (SignalHighlightDoubleClick != null) SignalHighlightDoubleClick(row.RowNumber, HL, combinedTextPos);
		}

		private void row_OnConflictResolutionPopup(Control sender, Point cursorLocation)
		{
			TranslationRowControl row = sender as TranslationRowControl;
			if (OnConflictResolutionPopup != null) OnConflictResolutionPopup(row.RowNumber, cursorLocation);
		}

		private void row_SignalCommentsChanged()
		{
			if (SignalCommentsChanged != null) SignalCommentsChanged();
		}

		private void row_KeySound()
		{
			RentaZo.Controls.ZenManager.Instance.KeyPressed();
		}

		private bool row_HLMarkup()
		{
			// Each HL and tag callback below reads live grid state, so the properties set on the
			// grid act on all rows without touching them one by one.
			return commentToolOn;
		}

		private bool row_TagInsMode()
		{
			// False when nobody subscribes, so tag insertion mode is off by default.
			return TagInsMode != null && TagInsMode();
		}

		private void row_TagInsertedOrRemoved()
		{
			if (TagInsertedOrRemoved != null) TagInsertedOrRemoved();
		}

		private bool row_HLTooltipsForMarkedText()
		{
			return tooltipsForMarkedText;
		}

		private int row_HLCursorIX()
		{
			// Rows receive the current MarkMode value through this callback.
			return markMode;
		}

		#region Row appearance stuff

		protected override TranslationRowControl CreateRow()
		{
			// The language pair is fixed here; setting SrcLang or TrgLang later does not change
			// the pair of rows that already exist.
			TranslationRowControl newRow = new TranslationRowControl(
				new RentaZo.Common.LanguagePair(srcLang, trgLang));
			newRow.AppearanceOptions = TranslationGridAppearance.Instance;
			newRow.ShowHilites = showHilites;
			// Every handler attached here is detached again in DisposeRow. Adding a subscription
			// here without a matching removal there would keep the grid and the row referencing
			// each other.
			newRow.TabPressed += new RentaZo.Controls.EditBox.TabPressedHandler(row_TabPressed);
			newRow.NotifyToggleLocked += row_NotifyToggleLocked;
			newRow.GetActiveColumn += new TranslationRowControl.GetActiveColumnEventHandler(row_GetActiveColumn);
			newRow.InsertionShortcut += new TranslationRowControl.InsertionShortcutPressedHandler(row_InsertionShortcut);
			newRow.GridNavigationKey += new TranslationRowControl.GridNavigationKeyHandler(row_GridNavigationKey);
			newRow.CaretRunOutAtTop += new TranslationRowControl.CaretRunOutAtTopHandler(OnCaretRunOutAtTop);
			newRow.CaretRunOutAtBottom += new TranslationRowControl.CaretRunOutAtBottomHandler(OnCaretRunOutAtBottom);
			newRow.PosFormatChanged += new TranslationRowControl.PosFormatChangedHandler(row_PosFormatChanged);
			newRow.SelectionChanged += new TranslationRowControl.SelectionChangedHandler(row_SelectionChanged);
			newRow.UndoRedoChanged += new TranslationRowControl.UndoRedoChangedHandler(row_UndoRedoChanged);
			newRow.StateChangedToEdited += new TranslationRowControl.StateChangedToEditedHandler(row_StateChangedToEdited);
			newRow.EditSourceModeExited += this.OnEditSourceModeExited;
			// AutoCorrectEnvironment and TranslationContext are copied at creation, so reassigning
			// them on the grid later reaches only rows created afterwards.
			newRow.AutoCorrectEnvironment = AutoCorrectEnvironment;
			newRow.TargetSpellingComplete += new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
			newRow.SignalHighlightDoubleClick += new RentaZo.Translation.TranslationRowControl.SignalHighlightDoubleClickHandler(row_SignalHighlightDoubleClick);
			newRow.SignalCommentsChanged += new RentaZo.Translation.TranslationRowControl.SignalCommentsChangedHandler(row_SignalCommentsChanged);
			newRow.KeySound += new RentaZo.Translation.TranslationRowControl.KeySoundHandler(row_KeySound);
			newRow.HLMarkup += new RentaZo.Controls.EditBox.HLMarkupDelegate(row_HLMarkup);
			newRow.TagInsMode += new RentaZo.Controls.EditBox.TagInsModeDelegate(row_TagInsMode);
			newRow.TagInsertedOrRemoved += new RentaZo.Controls.EditBox.TagInsertedOrRemovedDelegate(row_TagInsertedOrRemoved);
			newRow.HLTooltipsForMarkedText += new RentaZo.Controls.EditBox.HLTooltipsForMarkedTextDelegate(row_HLTooltipsForMarkedText);
			newRow.HLCursorIX += new RentaZo.Controls.EditBox.HLCursorIXDelegate(row_HLCursorIX);
			newRow.OnConflictResolutionPopup += new RentaZo.Translation.TranslationRowControl.ConflictResolutionPopupDelegate(row_OnConflictResolutionPopup);
			newRow.TranslationContext = this.TranslationContext;
			return newRow;
		}

		protected override void InitRowFromData(TranslationRowControl row)
		{
			// Runs for each row bound to data, recycled or new, so providers follow the current
			// languages and graphics settings.
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(
				srcLang, trgLang, TheGridGraphicsProvider.Targets.Gui);
			row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(
				trgLang, srcLang, TheGridGraphicsProvider.Targets.Gui);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
			row.TargetCell.SpellingProvider = spellingProvider;
			// A recycled row may have lost this handler while the provider was null (see
			// SpellingProvider), so it is attached again whenever there is a provider.
			row.TargetSpellingComplete -= new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
			if (spellingProvider != null)
				row.TargetSpellingComplete += new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
			// The range is inclusive at both ends. Example: with selection 3 to 5, row 4 is marked
			// selected and row 6 is not.
			row.Selected = row.RowNumber >= Sel1.SelectionStart && row.RowNumber <= Sel1.SelectionEnd;
		}

		protected override void DeInitRowFromData(TranslationRowControl row)
		{
			// The cell of an unbound row loses its provider; InitRowFromData assigns it again when
			// the row is reused.
			row.TargetCell.SpellingProvider = null;
		}

		protected override void DisposeRow(TranslationRowControl row)
		{
			// Mirrors the subscriptions made in CreateRow, plus the spelling handler added in
			// InitRowFromData or SpellingProvider, before the row is disposed.
			row.NotifyToggleLocked -= row_NotifyToggleLocked;
			row.TabPressed -= new RentaZo.Controls.EditBox.TabPressedHandler(row_TabPressed);
			row.GetActiveColumn -= new TranslationRowControl.GetActiveColumnEventHandler(row_GetActiveColumn);
			row.InsertionShortcut -= new TranslationRowControl.InsertionShortcutPressedHandler(row_InsertionShortcut);
			row.GridNavigationKey -= new TranslationRowControl.GridNavigationKeyHandler(row_GridNavigationKey);
			row.CaretRunOutAtTop -= new TranslationRowControl.CaretRunOutAtTopHandler(OnCaretRunOutAtTop);
			row.CaretRunOutAtBottom -= new TranslationRowControl.CaretRunOutAtBottomHandler(OnCaretRunOutAtBottom);
			row.PosFormatChanged -= new TranslationRowControl.PosFormatChangedHandler(row_PosFormatChanged);
			row.SelectionChanged -= new TranslationRowControl.SelectionChangedHandler(row_SelectionChanged);
			row.UndoRedoChanged -= new TranslationRowControl.UndoRedoChangedHandler(row_UndoRedoChanged);
			row.StateChangedToEdited -= new TranslationRowControl.StateChangedToEditedHandler(row_StateChangedToEdited);
			row.EditSourceModeExited -= this.OnEditSourceModeExited;
			row.AutoCorrectEnvironment = null;
			row.TargetSpellingComplete -= new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
			row.TargetCell.SpellingProvider = null;
			row.SignalHighlightDoubleClick -= new TranslationRowControl.SignalHighlightDoubleClickHandler(row_SignalHighlightDoubleClick);
			row.SignalCommentsChanged -= new TranslationRowControl.SignalCommentsChangedHandler(row_SignalCommentsChanged);
			row.KeySound -= new TranslationRowControl.KeySoundHandler(row_KeySound);
			row.HLMarkup -= new RentaZo.Controls.EditBox.HLMarkupDelegate(row_HLMarkup);
			row.TagInsMode -= new RentaZo.Controls.EditBox.TagInsModeDelegate(row_TagInsMode);
			row.TagInsertedOrRemoved -= new RentaZo.Controls.EditBox.TagInsertedOrRemovedDelegate(row_TagInsertedOrRemoved);
			row.HLTooltipsForMarkedText -= new RentaZo.Controls.EditBox.HLTooltipsForMarkedTextDelegate(row_HLTooltipsForMarkedText);
			row.HLCursorIX -= new RentaZo.Controls.EditBox.HLCursorIXDelegate(row_HLCursorIX);
			row.OnConflictResolutionPopup -= new RentaZo.Translation.TranslationRowControl.ConflictResolutionPopupDelegate(row_OnConflictResolutionPopup);
			row.TranslationContext = null;
			row.Dispose();
		}

		#endregion

		#region Implementation-specific data manipulation

		/// <summary>
		/// Overridden to prevent row manipulation if there are selected rows
		/// </summary>
		protected override bool ChangeItemCountAllowed(out string msg)
		{
			// The base check runs first, and its message is kept when it refuses.
			if (!base.ChangeItemCountAllowed(out msg))
				return false;

			// Inserting or removing rows is refused while any row is selected.
			if(!Sel1.EmptySelection)
			{
				msg = "Cannot insert/remove rows if there is a selection";
				return false;
			}
			return true;
		}

		#endregion

		#region Language stuff

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.Languages.Language SrcLang
		{
			// Write-only; the value is read when rows are created or rebound and when graphics
			// change.
			set { srcLang = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.Languages.Language TrgLang
		{
			set { trgLang = value; }
		}

		#endregion

		#region DragDrop

		protected override void OnDragDrop(object sender, DragEventArgs drgevent, bool sink)
		{
			TranslationRowControl row = sender as TranslationRowControl;
			// The side under the drop point is found before the base drop handling runs, then
			// applied afterwards through columnChanged.
			SourceOrTargetSide side = SideBelow(PointToClient(new Point(drgevent.X, drgevent.Y)));

			if (ActiveRowBehavior == ActiveRowBehaviors.Centered)
			{
				// Keep the selected row where it is.
				AnchorMode = AnchorModes.MiddleV;
			}

			base.OnDragDrop(sender, drgevent, sink);

			if (ActiveRowBehavior == ActiveRowBehaviors.Centered)
			{
				// In Centered mode the layout is rebuilt around the anchor set before the drop.
				_RecalcLayout();
			}

			columnChanged(side);
		}

		protected override void OnDragOver(object sender, DragEventArgs drgevent, bool sink)
		{
			base.OnDragOver(sender, drgevent, sink);
		}

		/// <summary>
		/// Returns which side (source or target) is closer to the given point, 
		/// which should be given in grid container coordinates
		/// </summary>
		public SourceOrTargetSide SideBelow(Point p)
		{
			SourceOrTargetSide ret = SourceOrTargetSide.None;
			TranslationRowControl ctrl = null;

			// ItemBelowIX returns -1 when no item is under the point, and GetRow may still give
			// null, so both cases return None.
			int index = ItemBelowIX(p);
			if (index != -1)
				ctrl = GetRow(index);

			if (ctrl != null)
			{
				// The point goes through screen coordinates to become relative to the row, which
				// decides the side itself.
				Point pp = ctrl.PointToClient(this.PointToScreen(p));
				ret = ctrl.SideBelow(pp);
			}
			return ret;
		}


		#endregion DragDrop

		#region Mouse gestures

		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			TranslationRowControl row = sender as TranslationRowControl;
			// The side is computed up front, before the base handler or a replaced e can alter the
			// state it depends on.
			SourceOrTargetSide side = SideBelow(e.Location);

			if (row == null) return true; //preferentially dispatch to row's OnMouseMsg method, by throwing this event into its lap again; it'll call us back via this method

			if (base.OnMouseMsg(sender, ref e, m, sink)) return true;

			// When the base signals SkipDerived, the message is left unhandled without any of the
			// grid's own processing.
			if (SBH.SkipDerived)
				return false;

			if(IsDisposed)
				return true;

			Point screenToClient = Point.Empty;
			if (sink)
			{
				if (!CommentToolOn)
				{
					// Selection dragging is disabled while the comment tool is on, so the drag can
					// mark text instead.
					if (Sel1.SelectionDrag(row, e.Location, m)) return true;
				}
				// Shift plus click outside a row label extends the selection to this row.
				if (!row.LblClicked &&
					m == MouseSB.Msg.Click && ModifierKeys == Keys.Shift && Sel1.SelectionShiftClick(row.RowNumber))
				{
					// If we moved out of the selection then we must activate the row because when we drag and drop with a selection,
					// the row below the mouse is active without the selection becoming empty. Fixed in SRIBOG-22012.
					if (ActiveRowNum < Sel1.SelectionStart || ActiveRowNum > Sel1.SelectionEnd)
					{
						// We must activate the row
						ActivateRow(row.RowNumber);
					}
					return true;
				}

				if (m == MouseSB.Msg.Down)
				{
					columnChanged(side);

					// A middle press without the left button only focuses the active edit box.
					if ((e.Button == MouseButtons.Middle) && ((Control.MouseButtons & MouseButtons.Left) == 0))
					{
						ActiveEditBox.SetFocus();
						return true;
					}

					// SRITRAN-9903 (must be set before OnMouseDownSink invocation, so MouseMove can handle it)
					if (ModifierKeys == Keys.None && ActiveRowBehavior == ActiveRowBehaviors.Pinned && !row.Active)
					{
						// Both values are recorded on the press because the matching release in
						// the non-sink branch uses them to place the cursor after the rows move.
						pinnedRelocated = true;
						rowOffset = row.PointToClient(PointToScreen(e.Location));
					}

				}
				else if (m == MouseSB.Msg.Click)
				{
					if (e.Button == MouseButtons.Right)
					{
						// Right-clicking an unselected row drops any existing selection before a
						// menu appears.
						if (!row.Selected)
							// SRIBOG-943, ST4-I02, context menu can only be triggered in background for BG translation
							Sel1.ClearSelection();

						// try showing the QA (+ TMs) suggestion menu, but only if clicked over the target text; otherwise show
						// the old quick menu
						if (row.LblClicked || !SpellMenu.Handle(ActiveEditBox, PointToScreen(e.Location)))
						{
							// unable to show the QA even, so show the old quick menu
							if (ContextMenuStrip != null)
								ContextMenuStrip.Show(PointToScreen(e.Location));
						}
					}
				}
			}
			else
			{
				// Non-sink branch: only a left-button release is handled here.
				if (m == MouseSB.Msg.Up && e.Button == MouseButtons.Left)
				{
					if (row.LblClicked)
					{
						// A release on the row label toggles or extends selection, and the row is
						// activated if the active row lies outside the resulting selection.
						Sel1.SelectionClick(row.RowNumber, ModifierKeys == Keys.Shift);
						// If we moved our selection onto a non-active row then that row should become active. The behavior on SRIBOG-22012.
						// If we released the mouse button on a non-active row then that row becomes active.
						// For multiple selected rows that doesn't make much sense probably.
						if (ActiveRowNum < Sel1.SelectionStart || ActiveRowNum > Sel1.SelectionEnd)
						{
							// We must activate the row
							ActivateRow(row.RowNumber);
						}
					}
					else
					{
						Sel1.ClearSelection();

						if (pinnedRelocated)
						{
							if (side != SourceOrTargetSide.None)
							{
								// Move cursor to the position of the new active column so we won't see it jump after the rows got relocated
								Win32Caret.GetCaretPos(out screenToClient);
								screenToClient = ((Control) row.ActiveEB).PointToScreen(screenToClient);
								Cursor.Position = screenToClient;

								screenToClient = PointToClient(screenToClient);
								// e is passed by ref, so the replaced arguments, now in grid
								// coordinates at the caret, reach the caller.
								e = new MouseEventArgs(e.Button, e.Clicks, screenToClient.X, screenToClient.Y, e.Delta);
							}
							// DND case
							else if (rowOffset != Point.Empty)
							{
								// SRITRAN-9903
								e = new MouseEventArgs(e.Button, e.Clicks, rowOffset.X, rowOffset.Y, e.Delta);
								// Drop case: the cursor returns to where the press happened inside
								// the row, and the offset is cleared so it is used once.
								Cursor.Position = row.PointToScreen(e.Location);
								rowOffset = Point.Empty;
							}

							pinnedRelocated = false;
							// The release is consumed and the relocation flag is reset, whichever
							// branch ran.
							return true;
						}
					}
				}
			}

			return false;
		}

		protected override bool OnGridMouseWheel(MouseEventArgs e)
		{
			if (base.OnGridMouseWheel(e))
				return true;

			return false;
		}

		public override void OnEBKeyPressed(object sender, KeyEventArgs e)
		{
			// Escape is consumed only when someone subscribes to EscPressed; otherwise it goes to
			// the base handling.
			if (e.KeyCode == Keys.Escape && EscPressed != null)
			{
				EscPressed();
				return;
			}

			base.OnEBKeyPressed(sender, e);
		}

		#endregion

		public void SetAnchorToActive()
		{
			// Only Centered mode anchors on the active row; other modes leave the anchor
			// unchanged.
			if (ActiveRowBehavior == ActiveRowBehaviors.Centered)
			{
				AnchorMode = AnchorModes.MiddleV;
				AnchorIX = ActiveRowNum;
				_RecalcLayout();
			}
		}

		private ActiveRowBehaviors activeRowBehavior;
		public ActiveRowBehaviors ActiveRowBehavior
		{
			get { return activeRowBehavior; }
			set
			{
				// Assigning the current value does nothing, so no re-anchoring or relayout
				// happens.
				if (activeRowBehavior != value)
				{
					activeRowBehavior = value;
					switch (activeRowBehavior)
					{
						case ActiveRowBehaviors.Stretching:
							this.AnchorMode = AnchorModes.Top;
							this.AnchorIX = FirstVisibleRow;
							// If the first visible row is partly scrolled above the top, the next
							// row becomes the anchor. Example: FirstVisibleRow 10 with Top -12
							// gives AnchorIX 11.
							if (FirstVisibleRow != -1 && GetRow(FirstVisibleRow).Top < 0)
								this.AnchorIX++;
							break;
						case ActiveRowBehaviors.Centered:
							this.AnchorMode =AnchorModes.MiddleV;
							this.AnchorIX = ActiveRowNum;
							break;
						case ActiveRowBehaviors.Pinned:
							this.AnchorMode = AnchorModes.MiddleH;
							this.AnchorIX = ActiveRowNum;
							break;
					}
					// The active row is activated again so it settles into the new anchoring
					// before layout.
					ActivateRow(ActiveRowNum);
					_RecalcLayout();
				}
			}
		}

		private int futureActiveRowOffset;
		
		protected override void SetRowLayout(int ix)
		{
			// Only in Pinned mode is a row laid out horizontally: the one at ActiveRowNum plus
			// futureActiveRowOffset. All other rows, and every row in other modes, get Horizontal
			// false.
			_items[ix].Horizontal = ActiveRowBehavior == ActiveRowBehaviors.Pinned && ix == ActiveRowNum + futureActiveRowOffset;
		}

		/// <summary>The next row becomes the active one; on the last row nothing moves.</summary>
		public bool NextSegment()
		{
			// Always returns true; selection is cleared only when the active row actually moves,
			// and an ActiveRowNum of -1 moves nothing.
			if (ActiveRowNum >= 0 && ActiveRowNum < RowCount - 1)
			{
				ActivateRow(ActiveRowNum + 1);
				Sel1.ClearSelection();
			}
			return true;
		}

		/// <summary>The previous row becomes the active one; on the first row nothing moves.</summary>
		public bool PrevSegment()
		{
			if (ActiveRowNum > 0)
			{
				ActivateRow(ActiveRowNum - 1);
				Sel1.ClearSelection();
			}
			return true;
		}

		//for reloading the source segment after an edit (conversion)
		public void ExitEditSourceMode()
		{
			// The i >= 0 test stops the loop at once when FirstVisibleRow is -1, so an empty view
			// is skipped. Only visible rows leave edit-source mode.
			for (int i = FirstVisibleRow; i >= 0 && i <= LastVisibleRow; i++)
			{
				this._items[i].ExitEditSourceMode();
			}
		}


		private ActiveSpellingProvider spellingProvider;
		public ActiveSpellingProvider SpellingProvider
		{
			set
			{
				spellingProvider = value;
				// The spell menu gets the same provider; then only visible rows are updated, and
				// rows bound later receive it in InitRowFromData.
				SpellMenu.SpellingProvider = spellingProvider;
				if (FirstVisibleRow == -1) return;
				for (int i = FirstVisibleRow; i <= LastVisibleRow; i++)
				{
					TranslationRowControl row = GetRow(i, false);
					if (row != null)
					{
						if (spellingProvider == null)
						{
							// With no provider, the completion handler is detached too, which is
							// why InitRowFromData attaches it again.
							row.TargetCell.SpellingProvider = null;
							row.TargetSpellingComplete -= new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
						} 
						else
						{
							row.TargetCell.SpellingProvider = value;
							// Removing before adding keeps exactly one subscription, however often
							// a provider is set.
							row.TargetSpellingComplete -= new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
							row.TargetSpellingComplete += new TranslationRowControl.TargetSpellingCompleteHandler(row_TargetSpellingComplete);
						}
					}

				}
			}
		}


		public void FinishSpelling(int rowIX)
		{
			try
			{
				TranslationRowControl row = GetRow(rowIX, false);
				// Rows that are not available, disposed, or lack a provider are skipped.
				if (row != null && !row.IsDisposed && row.TargetCell.HasSpellingProvider)
				{
					row.TargetCell.SpellcheckRemainingItems();
				}
			}
			catch (Exception e)
			{
				// Exceptions are handed to the application exception handler instead of reaching
				// the caller.
				ExceptionHandler.Instance.ProcessException(e, true);
			}
		}



		public void EnterEditSourceMode()
		{
			// Going through the property raises ColumnChanged before the active row switches into
			// edit-source mode.
			ActiveColumn = SourceOrTarget.Source;
			this.ActiveRow.EnterEditSourceMode();
		}

		public bool SetToPreviewSegment(int ix)
		{
			this.Sel1.ClearSelection();

			// Switch to target
			this.ActiveColumn = SourceOrTarget.Target;

			// The selection is cleared and the target column chosen even for ix -1, which returns
			// false after ActiveRowNum has been set.
			this.ActiveRowNum = ix;

			return (ix != -1);
		}

	}
}
