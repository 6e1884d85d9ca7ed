using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

using Bridarix.Utils;

using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.CoreStructures;
using RentaZo.TEX;
using RentaZo.TEX.Data;
using RentaZo.Utils.Gui;

using MouseSB;

namespace RentaZo.TEX {
	/// <summary>
	/// Represents one row in the results grid. Methods and events have more or less the same
	/// role as those in an ordinary TheGrid row.
	/// </summary>
	[NonLocalized]
	public class TBResultsRow : UserControl, IRow<TBOccurrenceHit>, ISB {

#region State
		// mouseSB handler object
		private SBH _SBH;

		// language pair
		LanguagePair lp = null;

		// edit box for source segment
		private IEditBox ebSource;

		// If true, a layout doesn't occur when writing to a cell.
		protected bool blockLayout = false;

		// is this the active row -- usually set by the containing grid
		private bool active = false;

		// Row number in the grid. Row numbering begins with 0.
		private int rowNumber;

		// separator width between cells
		private const int SepWidth = 1;

		// current source width
		private int _srcWidth;

		// defines the options for how we display the edit boxes
		private IAppearanceOptions _ebAppearanceOptions = null;

		// our cell contents
		TBOccurrenceHit data;

#endregion State
#region Events
		/// <summary>
		/// Occurs when a data update was made in one of the TheCell controls,
		/// and the data needs to be flushed to the underlying IW storage. The sender is 
		/// the individual TheCell control.
		/// </summary>
		public event IRowFlushEditedDataHandler FlushEditedData;

		/// <summary>
		/// Occurs when the desired size of one of the TheCell objects in the row
		/// changes. Send all events to the containing grid.
		/// </summary>
		public event IRowItemSizeChangedHandler ItemSizeChanged;

		/// <summary>
		/// Occurs when a key is pressed in one of the cells.
		/// </summary>
		public event IRowKeyPressedHandler KeyPressed;


		/// <summary>
		/// Access to the mouseSB handler object.
		/// </summary>
		public SBH SBH {   // gets SBH from derived controls
			get { return _SBH; }
		}

		/// <summary>
		/// Occurs on drag and drop
		/// </summary>
		public event DragDropHandler DragDropH;

		/// <summary>
		/// Occurs on drag over.
		/// </summary>
		public event DragOverHandler DragOverH;

		/// <summary>
		/// Occurs when we should hide the cursor (while typing).
		/// </summary>
		public event HiddenCursorDelegate HiddenCursor;
#endregion Events
		//=====================================================================
#region Construction

		// basic dialog layout constants
		int _maxLines = 2, _minLines = 1;	// in lines.

		/// <summary>
		/// Initializes the row for the given language pair.
		/// </summary>
		public TBResultsRow(LanguagePair lp) {

			// performance
			this.SetStyle(ControlStyles.UserPaint |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer, true);

			_SBH = new SBH(this);   // SBH initialize

			InitializeComponent();
			// Creates ebSource. Every later ebSource line in the constructor, including the
			// SrcGraphicsProvider setter, depends on it.
			initializeEditBoxes(lp);

			// for now, are disabled. (original behavior)
			ebSource.ReadOnly = true;
			ebSource.DoubleClickEnabled = false;

			// Size changes of the box are forwarded unchanged to the row's ItemSizeChanged
			// listeners.
			ebSource.ItemSizeChanged += OnItemSizeChanged;

			SBH.AddControlToSB(ebSource);

			ebSource.GridNavigationKey += new GridNavigationKeyHandler(eb_GridNavigationKey);
			ebSource.SelectionChanged += new SelectionChangedHandler(eb_SelectionChanged);

			ebSource.Truncated = true;

			// Uses the parameter lp because the field is only assigned on the next line.
			// RowHeightFromLines reads the field, so sizing works only once the constructor has
			// finished.
			SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Source, TheGridGraphicsProvider.Targets.Grid);

			this.lp = lp;
		}

		private void initializeEditBoxes(LanguagePair lp) {

			// create edit controls of the appropriate type
			ebSource = EditBoxFactory.Create(lp.Source, IMEStateHelper.GetCurrentIMEContext);

			// The factory's edit box must also be a Control. Otherwise this is null and the
			// assignments below throw a NullReferenceException.
			Control ebSourceAsControl = ebSource as Control;

			ebSource.MaxHeight = 60;
			ebSource.XBorder = 1;
			ebSource.YBorder = 1;

			ebSourceAsControl.AllowDrop = true;
			ebSourceAsControl.AutoSize = true;
			ebSourceAsControl.BackColor = SystemColors.Window;
			ebSourceAsControl.ForeColor = SystemColors.WindowText;
			ebSourceAsControl.Location = new Point(0, 0);
			ebSourceAsControl.Margin = new Padding(0);
			ebSourceAsControl.Name = "ebSource";
			ebSourceAsControl.Size = new Size(175, 19);
			ebSourceAsControl.TabIndex = 5;

			// As a child control, the box is disposed with the row by base.Dispose.
			this.Controls.Add( ebSource as Control);
			}

		/// <summary>
		/// Calls any event handlers...
		/// </summary>
		public void OnItemSizeChanged() {
			// The event is null when nobody has subscribed.
			if (ItemSizeChanged != null) {
				ItemSizeChanged();
				}
			}

		/// <summary>
		/// Okay, everything's okay.
		/// </summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink) {
			return true;
			}

		/// <summary>
		/// Treated stuff comes from grids.
		/// </summary>
		public bool OnMouseLeft(object sender) {
			return false;
			}

		/// <summary>
		/// Occurs when the selection has changed in one of the editboxes.
		/// </summary>
		private void eb_SelectionChanged() {
			}



		/// <summary>
		/// Returns true if the navigation key is valid e.g. Tab. This is not used now.
		/// </summary>
		private bool eb_GridNavigationKey(KeyEventArgs e, bool test) {
			return false;
			}
#endregion Construction

#region Graphics providers

		/// <summary>
		/// The graphics provider for the source data, languages and user.
		/// </summary>
		public IGraphicsProvider SrcGraphicsProvider {
			set {
				ebSource.GraphicsProvider = value;
			}
		}

		#endregion Graphics providers
		//=====================================================================
#region basic control implementation
		//---------------------------------------------------------------------
		// Row



		//---------
		// misc stuff
		//

		/// <summary>
		/// Returns the height of the row, assuming that's its a given number of lines tall.
		/// </summary>
		private int RowHeightFromLines(int lines) {
			// The height covers the text lines, the top and bottom borders, and the separator.
			// With a font height of 15 and YBorder 1, two lines give 2*15 + 2*1 + 1 = 33 pixels.
			return lines * TheGridGraphicsProvider.GetProvider(
				lp.Source, lp.Source, TheGridGraphicsProvider.Targets.Grid).BasicFontHeight +
				2 * ebSource.YBorder + SepWidth;
			}

		/// <summary>
		/// Sets the appearance options.
		/// </summary>
		public IAppearanceOptions AppearanceOptions {
			set {
				_ebAppearanceOptions = value;
				ebSource.AppearanceOptions = value;
				}
			}

		//---------
		// Dispose
		//
		/// <summary>
		/// implementation of Dispose: dispose of components
		/// </summary>
		protected override void Dispose(bool disposing) {
			// components is never assigned in this class, so the null check is what keeps disposal
			// from throwing.
			if (disposing && components != null) {
				components.Dispose();
				}
			base.Dispose(disposing);
			}

		#endregion basic control implementation
		//=====================================================================
#region Control implementation
		//-----------------------------------------------
		// IControl: implementation of active for IRow<TBOccurrenceHit> interface
		//
		// gets/sets the view property

		/// <summary>
		/// The minimum height of this row.
		/// </summary>
		public int MinimumHeight {
			get {
				return RowHeightFromLines(_minLines);
				}
			}

		/// <summary>
		/// gets/sets the active property. When set, adjust the view of this object.
		/// </summary>
		public bool Active {
			get {
				return active;
				}
			set {
				// Skipping equal values avoids an unneeded background update when the grid
				// reassigns the same state.
				if (active != value) {
					active = value;
					updateBgColor();
					}
				}
			}

		/// <summary>
		/// Sets the number of rows. Not used.
		/// </summary>
		public int RowCount {
			set {
				}
			}

		/// <summary>
		/// Gets/sets the row number in the grid.
		/// </summary>
		public int RowNumber {
			get {
				return rowNumber;
				}
			set {
				rowNumber = value;
				}
			}

		/// <summary>
		/// Not used.
		/// </summary>
		public int OriginalNumber {
			set {
				// not used.
				}
			}

		/// <summary>
		/// Return a dummy value.
		/// </summary>
		public bool Dirty {
			get {
				return false;
				}
			}


		/// <summary>
		/// Sets the background color of the source cell based on the 
		/// active state.
		/// </summary>
		private void updateBgColor() {

			// text will always be reverted for display
			ebSource.BGColor = (Active ? EditBoxColors.ActiveBackground : EditBoxColors.Background);
			}

#endregion Control implementation
		//=====================================================================
#region IRow<TBOccurrenceHit> implementation
		//--------------------------------------------
		// data object: has custom interface.

		/// <summary>
		/// Returns the data at this point.
		/// </summary>
		public TBOccurrenceHit Data {
			get {
				return data;
				}
			set {
				data = value;
				// The value must not be null, or reading SourceTerm throws.
				string s = data.SourceTerm;

				// This replaces any options given through AppearanceOptions each time data is set,
				// while _ebAppearanceOptions keeps the earlier value.
				ebSource.AppearanceOptions = TranslationHitsAppearance.GetAppearanceForHit("Terminology");

				EditContent econtent = new EditContent(s, null, null, null);

				// Text direction follows the source language, since only the source term is shown.
				ebSource.SetContent(econtent, LanguageData.IsRTL(this.lp.Source), false, false, false);

				// Reapplies the active or normal background after new content is loaded, so a
				// reused row matches its Active state.
				updateBgColor();
				}
			}

		/// <summary>
		/// Process pending changes to e.g. field values. These are actual changes,
		/// not just updating visuals.
		/// </summary>
		public void ClearDirty() {
			}
#endregion IRow<TBOccurrenceHit> implementation
#region Inherited functions
		/// <summary>
		/// Simulates a click on the control defined by the position. (mouse down
		/// and up, if you like).
		/// </summary>
		public void SimulateClick(int xp, int yp) {
			}

		/// <summary>
		/// Pass the mouse wheel to cells. Return true if we should scroll the grid
		/// some more.
		/// </summary>
		public bool OnMouseWheelEvent(MouseEventArgs e) {
			return false;
			}


		/// <summary>
		/// Return the size request for this row.
		/// </summary>
		public int Measure(int width, int maxHeight) {

			// Caps the row at two lines, even when the grid offers more room.
			maxHeight = Math.Min(RowHeightFromLines(_maxLines), maxHeight);

			// set up sizes

			int srcW = width;

			_srcWidth = srcW; 

			// The separator is excluded here because the edit box itself never covers it.
			int hSrc = ebSource.TextHeight(_srcWidth, maxHeight-SepWidth);

			// Enforces at least one line. With font height 15, the floor is 15 + 2 + 1 - 1 = 17,
			// so a row reports at least 18.
			int h = Math.Max(hSrc, RowHeightFromLines(_minLines) - SepWidth);

			// The separator is added back here and removed again in SetSize, so both methods must
			// agree on SepWidth.
			return h + SepWidth;
			}

		/// <summary>
		/// Set the absolute size of this row.
		/// </summary>
		public void SetSize(int width, int maxHeight) {

			maxHeight = Math.Min(RowHeightFromLines(_maxLines), maxHeight);

			Width = width;

			// set up sizes
			int h = Measure(Width, maxHeight);
			// _srcWidth was set by Measure just above, so Measure must run first. The box is one
			// pixel shorter than the row, which leaves the row's silver BackColor visible as a
			// bottom separator line.
			ebSource.SetSize(_srcWidth, h - SepWidth);

			(ebSource as Control).Location = new Point(0, 0);

			Height = h;
			}

		/// <summary>
		/// Set focus to the active cell.
		/// </summary>
		public void FocusItem() {
			// ActiveEB is always ebSource, so focus always goes to the source box.
			ActiveEB.SetFocus();
			}

		/// <summary>
		/// Sets the visible property.
		/// </summary>
		public bool FocusSafeVisible {
			set {
				this.Visible = value;
				}
			}

		/// <summary>
		/// used...
		/// </summary>
		private void dummy() {
			FlushEditedData(null);
			KeyPressed(null, null);
			DragDropH(null, null, false);
			DragOverH(null, null, false);
			}

		/// <summary>
		/// Returns the currently active edit box in the row.
		/// </summary>
		public IEditBox ActiveEB {
			get {
				return ebSource;
				}
			}
#endregion Inherited functions

		//=====================================================================
		// GUI-defined code

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			this.BackColor = System.Drawing.Color.Silver;
			this.Name = "TBResultsRow";
			this.Size = new System.Drawing.Size(387, 19);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
