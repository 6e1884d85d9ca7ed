/*
 * A RichTextBox subclass for editing segment text inside grids. It picks a font from the side
 * (source or target) and its CCJK language, and measures a pixel line height with one shared
 * Label. It sends navigation, deletion and tag-skipping keys to the grid that hosts it two parents
 * up: a ConcordanceGrid, AlignmentGrid or TMDirectEditGrid. Typing '>' or ']' parses the text
 * before the caret backwards to find an inline tag, and checks its required attributes against the
 * row's XmlITags. WndProc drops WM_PAINT while blockLayout, blockPaint or a SelectionReserveScope
 * is active, and the Rtf setter and OnTextChanged keep lastRtf current so unchanged content raises
 * no resize.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

using DotNetMagic.Common;
using DotNetMagic.Controls;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Security;


namespace RentaZo.Controls
{
	public class RentaZoRichTextBox : System.Windows.Forms.RichTextBox
	{
		/// <summary>
		/// Sends Edit-control queries and commands synchronously. The IntPtr result is cast to int
		/// by the callers below.
		/// </summary>
		[DllImport("user32", CharSet = CharSet.Ansi)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		/// <summary>
		/// Retrieves caret position.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool GetCaretPos(out System.Drawing.Point lpPoint);

		/// <summary>
		/// Queues a message without waiting. OnPreviewKeyDown uses it so the form gets the key
		/// after this control's own handling has returned.
		/// </summary>
		[DllImport("user32", CharSet = CharSet.Auto)]
		private static extern int PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);


		const int WM_USER = 0x400;
		const int EM_GETLINECOUNT = 0xba;
		const int EM_GETFIRSTVISIBLELINE = 0xce;
		const int EM_LINESCROLL = 0XB6;
		const int EM_LINELENGTH = 0x00C1;

		const int EM_SETEVENTMASK = WM_USER + 47;

		// new v.3 scroll control:
		const int EM_SETOPTIONS = WM_USER+77;
		/// <summary>
		/// ECO_* option flags, combined in EnableScrolling and DisableScrolling and sent through
		/// SetOptions.
		/// </summary>
		const int ECO_AUTOVSCROLL         = 0x0040;
		const int ECO_NOHIDESEL           = 0x0100;
		const int ECO_READONLY = 0x0800;
		const int ECO_WANTRETURN          = 0x1000;
		const int ECO_SAVESEL             = 0x00008000;

        const int EM_SETBIDIOPTIONS = WM_USER+80;
        const int EM_GETBIDIOPTIONS = WM_USER+81;

        /// <summary>
        /// Passed as wParam to EM_SETOPTIONS, so the lParam flags replace the whole option set
        /// rather than being added to it.
        /// </summary>
        const int ECOOP_SET = 0x0001;

        const int WM_PAINT = 0xF;        
        const int WM_MOUSEMOVE = 0x0200;
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_LBUTTONUP = 0x0202;
        const int WM_LBUTTONDBLCLK = 0x0203;        
        const int WM_RBUTTONDOWN = 0x0204;
        const int WM_RBUTTONUP = 0x0205;
        const int WM_RBUTTONDBLCLK = 0x0206;

        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;
        const int WM_MOUSEWHEEL = 0x20A;
        

		/// <summary>
		/// One Label shared by every instance and used only to read PreferredHeight for a font. It
		/// is created on first use in UpdateFontSettings.
		/// </summary>
		static Label lblTest;
		/// <summary>
		/// Pixel height of one text line. It stays 0 until UpdateFontSettings measures a font, so
		/// GetHeightWithLines returns 0 before then.
		/// </summary>
		int lineHeight = 0;
		/// <summary>
		/// Together with calcFontSize, records which font lineHeight was last measured for, so
		/// measuring is skipped when the font is unchanged.
		/// </summary>
		private string calcFontName;
		/// <summary>
		/// While true, WndProc drops WM_PAINT. internalInit resets it to false.
		/// </summary>
		public bool blockLayout = false;

		/// <summary>
		/// True only between a Korean-box IME ProcessKey KeyDown and the next KeyUp. While set,
		/// WndProc drops the two selection/edit messages.
		/// </summary>
		bool blockSelectionChangedEvent1 = false;
		
		/// <summary>
		/// A counter rather than a flag, so nested SelectionReserveScope instances keep suppression
		/// on until the outermost one is disposed.
		/// </summary>
		int inPreserveScope = 0;
		/// <summary>
		/// Set at the start of OnKeyDown and cleared on each grid branch's exit and in OnKeyUp.
		/// Paints are dropped during key routing.
		/// </summary>
		bool blockPaint = false;

		/// <summary>
		/// While any scope is open, inPreserveScope stays above zero, so WndProc drops WM_PAINT and
		/// the two selection/edit messages. Dispose puts back the selection saved at construction.
		/// The box passed in must be a RentaZoRichTextBox, or the cast throws.
		/// </summary>
		public class SelectionReserveScope: IDisposable {
			/// <summary>
			/// The box whose selection is saved. ss and sl hold SelectionStart and SelectionLength
			/// from construction time.
			/// </summary>
			RentaZoRichTextBox parent;
			int ss, sl;

			/// <summary>
			/// The selection is read before the counter is raised, so the saved values are the ones
			/// the user had on entry.
			/// </summary>
			public SelectionReserveScope(System.Windows.Forms.RichTextBox rtb) {
				parent = (RentaZoRichTextBox) rtb;
				ss = parent.SelectionStart;
				sl = parent.SelectionLength;
				parent.inPreserveScope++;
			}

			/// <summary>
			/// The selection is restored before the counter drops, so the Select call runs with
			/// paint still suppressed. Example: outer scope saves (5,0), inner saves (8,2); the
			/// inner Dispose selects (8,2) and leaves the count at 1, then the outer selects (5,0)
			/// and leaves it at 0.
			/// </summary>
			public void Dispose() {
				parent.Select(ss, sl);
				parent.inPreserveScope--;
			}
		}

		/// <summary>
		/// Starts at 0 and calcFontName starts null, so the first UpdateFontSettings call always
		/// measures.
		/// </summary>
		private float calcFontSize = 0f;

		/// <summary>
		/// Formatting-tag count saved by SaveSymbolNums; -1 until that is called.
		/// </summary>
		private int origSymbolsNum = -1;

		/// <summary>
		/// Set from the constructor argument in Init; defaults to true when the designer skips
		/// Init.
		/// </summary>
		private bool sourceSide = true;

		/// <summary>
		/// If source then trues else false
		/// </summary>
		public bool SourceSide { get { return sourceSide; } }

		/// <summary>
		/// Raised after a font change and after any text change that alters the RTF.
		/// </summary>
		public event ShouldBeResizedEventHandler ShouldBeResized;
		/// <summary>
		/// Holds the Control state of the last KeyUp. OnKeyPress reads it to swallow Ctrl+Space and
		/// to skip the TMDirectEditRow notification.
		/// </summary>
		bool controllpressed = false;

		public event InlineTagTypedInEventHandler InlineTagTypedIn;

		/// <summary>
		/// Read by UpdateFontSettings: without tags the standard font is used, with tags a
		/// Microsoft Sans Serif face at the standard size.
		/// </summary>
		private bool containsTags;

		public bool ContainsTags {
			get { return containsTags; }
			set { containsTags = value; }
		}

		/// <summary>
		/// All three constructors do nothing at design time, leaving a plain RichTextBox with
		/// default fonts and lineHeight 0.
		/// </summary>
		public RentaZoRichTextBox(bool source) {
			if (DesignHelper.IsDesigning()) return;

			Init(source, false, false);
		}

		public RentaZoRichTextBox(bool source, bool rtl) {
			if (DesignHelper.IsDesigning()) return;

			Init(source, rtl, false);
		}

		public RentaZoRichTextBox(bool source, bool rtl, bool isCCJK) {
			if (DesignHelper.IsDesigning()) return;

			Init(source, rtl, isCCJK);
		}

		/// <summary>
		/// Order matters here: isCCJK and ccjkLanguage must be set before internalInit, because
		/// internalInit reads both to choose the starting font.
		/// </summary>
		protected void Init(bool source, bool rtl, bool isCCJK) {
			sourceSide = source;
			InitializeComponent();

			if (DesignHelper.IsDesigning()) return;

			this.isCCJK = isCCJK;
			// The language comes from the project-wide settings for this box's side, not from the
			// isCCJK argument.
			ccjkLanguage = source ? ProjectLanguageInfo.CCJKSourceLang : ProjectLanguageInfo.CCJKTargetLang;
			internalInit();
			this.RightToLeft = rtl ? RightToLeft.Yes : RightToLeft.No;

			foundITagPos = -1;

			//Force disable the IME for japanese
			if (ccjkLanguage == CCJKLanguage.Japanese) {
				// Japanese forces NoControl and the other CCJK languages turn the IME on.
				// CCJKLanguage.None leaves the IME mode untouched.
				this.ImeMode = ImeMode.NoControl;
			} else if (ccjkLanguage != CCJKLanguage.None) {
				this.ImeMode = ImeMode.On;
			}
		}

		/// <summary>
		/// Plain text as it stood right after the last assignment through this Rtf property.
		/// </summary>
		public string LastStoredText;
		/// <summary>
		/// RTF last seen by the Rtf setter or OnTextChanged. OnTextChanged compares against it to
		/// ignore events that leave the content the same.
		/// </summary>
		private string lastRtf;

		/// <summary>
		/// Declared with new, so only code that holds the reference typed as RentaZoRichTextBox
		/// gets the untweak and bookkeeping. Calls through a RichTextBox reference use base.Rtf
		/// directly.
		/// </summary>
		public new string Rtf {
			get { return base.Rtf; }
			set {
				base.Rtf = value;
				// The base assignment fires OnTextChanged first. The stored RTF and text are taken
				// after the untweak, so they match what the box now holds.
				RtbTweaker.UnTweakSpecialChars(this);
				LastStoredText = base.Text;
				lastRtf = base.Rtf;
			}
		}

		/// <summary>
		/// Upadtes the font settings depending on wheter the text box is a source or target.
		/// </summary>
		/// <param name="source"></param>
		public void UpdateFontSettings(bool source) {

			// Returns at design time, when the shared font lists may not exist.
			if (DesignHelper.IsDesigning()) {
				return;
			}

			Font newFont = null;
			// countCCJKsize is true when the given side is flagged CCJK in the project settings.
			// It also decides how lineHeight is measured below.
			bool countCCJKsize = source && ProjectLanguageInfo.CCJKSource || !source && ProjectLanguageInfo.CCJKTarget;

			ccjkLanguage = source ? ProjectLanguageInfo.CCJKSourceLang : ProjectLanguageInfo.CCJKTargetLang;

			// Font choice: a CCJK side takes the first font of its language's list; otherwise a
			// box without tags takes Fonts[0]; otherwise the current font is kept if it is already
			// Microsoft Sans Serif at Fonts[0]'s size, or a new such font is built. Example:
			// target side, CCJKTarget set and language Korean gives KoreanFonts[0].
			if (countCCJKsize && CCJKLanguage != RentaZo.Common.CCJKLanguage.None) {
				if (CCJKLanguage == RentaZo.Common.CCJKLanguage.Chinese) {
					newFont = RichTextAdapter.ChineseFonts[0];
				} else if (CCJKLanguage == RentaZo.Common.CCJKLanguage.Japanese) {
					newFont = RichTextAdapter.JapaneseFonts[0];
				} else if (CCJKLanguage == RentaZo.Common.CCJKLanguage.Korean) {
					newFont = RichTextAdapter.KoreanFonts[0];
				}
			} else if (!containsTags) {
				newFont = RichTextAdapter.Fonts[0];
			} else if (this.Font.FontFamily.Name == "Microsoft Sans Serif" && this.Font.Size == RichTextAdapter.Fonts[0].Size) {
				newFont = this.Font;
			} else {
				newFont = new Font("Microsoft Sans Serif", RichTextAdapter.Fonts[0].Size);
			}

			// The font is reapplied only when size or family name differ, because doing so
			// rewrites the whole document.
			if (newFont.Size != this.Font.Size || newFont.FontFamily.Name != this.Font.FontFamily.Name) {
				// It may contain tags, so we might have to re-create the symbols...
				string oldRtf = Rtf;
				// Setting Font restyles all text, so the RTF saved just before is put back through
				// this class's Rtf setter to restore per-run formatting and tag symbols.
				this.Font = newFont;
				Rtf = oldRtf;
			}			

			// Called every time, but measures only when name or size differ from the cached ones.
			UpdateFontSettings(newFont, countCCJKsize);

		}

		private void internalInit() {
			// Any exception in this block is swallowed, so a failure leaves the current font in
			// place and lineHeight possibly still 0.
			try {
				blockLayout = false;

				// The shared font lists are built once, by the first box whose init sees Fonts
				// null. The sizes pass through int, so fractional settings are lost.
				if (RichTextAdapter.Fonts == null) {
					RichTextAdapter.CreateFonts(
						(string)UserApplicationData.Instance.TextFontFamily,
						(float)(int)UserApplicationData.Instance.TextFontSize);

					RichTextAdapter.CreateCcjkFonts(
						(float)(int)UserApplicationData.Instance.CcjkTextFontSize);
				}

				// A CCJK box sets Font and SelectionFont together, so the first typed characters
				// use the language font.
				if (isCCJK) {
					if (CCJKLanguage == RentaZo.Common.CCJKLanguage.Chinese) {
						this.Font = SelectionFont = RichTextAdapter.ChineseFonts[0];
					} else if (CCJKLanguage == RentaZo.Common.CCJKLanguage.Japanese) {
						this.Font = SelectionFont = RichTextAdapter.JapaneseFonts[0];
					} else if (CCJKLanguage == RentaZo.Common.CCJKLanguage.Korean) {
						this.Font = SelectionFont = RichTextAdapter.KoreanFonts[0];
					}
				} else {
					this.Font = RichTextAdapter.Fonts[0];
					SelectionFont = RichTextAdapter.Fonts[0];
				}
				// isCCJK selects the CCJK measuring rule for the initial line height.
				UpdateFontSettings(this.Font, isCCJK);
			} catch {
			}
		}

        /// <summary>
        /// Fixed by the constructor argument. UpdateFontSettings does not change it, even when the
        /// project's CCJK language changes.
        /// </summary>
        private bool isCCJK = false;

		/// <summary>
		/// True if this is a CCJK text box.
		/// </summary>
		public bool IsCCJK { get { return isCCJK; } }

		/// <summary>
		/// Set in Init and again in UpdateFontSettings(bool) from the project settings for this
		/// box's side.
		/// </summary>
		private RentaZo.Common.CCJKLanguage ccjkLanguage;

		public RentaZo.Common.CCJKLanguage CCJKLanguage { get { return ccjkLanguage; } }


		/// <summary>
		/// Update font size for calculating line pixel height.
		/// </summary>
		public void UpdateFontSettings(Font newFont, bool countCCJKsize) {
			// Measuring is skipped when the font matches the last measured name and size.
			if (calcFontName != newFont.Name || calcFontSize != newFont.Size) {
				if (RentaZoRichTextBox.lblTest == null)
					RentaZoRichTextBox.lblTest = new Label();

				RentaZoRichTextBox.lblTest.Font = newFont;
				// Non-CCJK text is measured with a single "."; CCJK text with one ideograph and
				// then scaled by 1.15 + size/300. Example: PreferredHeight 20 at size 12 gives 20
				// × 1.19 = 23.8, truncated to 23.
				if (!countCCJKsize) {
					RentaZoRichTextBox.lblTest.Text = ".";
					RentaZoRichTextBox.lblTest.Update();
					lineHeight = RentaZoRichTextBox.lblTest.PreferredHeight;
				} else {
					RentaZoRichTextBox.lblTest.Text = "丐";
					RentaZoRichTextBox.lblTest.Update();
					lineHeight = (int)(RentaZoRichTextBox.lblTest.PreferredHeight * (1.15 + (newFont.Size / 300f)));
				}
				// The cache key is stored only after lineHeight has been updated.
				this.calcFontName = newFont.Name;
				this.calcFontSize = newFont.Size;
			}
		}

		/// <summary>
		/// Base runs first so listeners see the new font when they resize.
		/// </summary>
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);
			if (ShouldBeResized != null) {
				ShouldBeResized(this, e);
			}
		}

		/// <summary>
		/// Set in OnEnter for Korean CCJK boxes. OnKeyDown uses it to decide whether to block the
		/// two messages during IME composition.
		/// </summary>
		bool isKoreanInput = false;

		/// <summary>
		/// AcceptsTab makes Tab arrive in OnKeyDown instead of moving focus. OnKeyPress then
		/// swallows the tab character itself.
		/// </summary>
		private void InitializeComponent() {
			this.DetectUrls = false;
			// 
			// RentaZoRichTextBox
			// 
			this.Multiline = true;
			this.BorderStyle = BorderStyle.None;
			this.AcceptsTab = true;

		}

		/// <summary>
		/// Acts only on an empty box whose SelectionFont is not null, resetting the typing font to
		/// the standard or language font. With text present, nothing changes.
		/// </summary>
		public void FixupFonts() {
			if (this.SelectionFont != null && this.Text.Length == 0) { // force some guaranteed comaptible font (like empty rtf docs)
				if (!isCCJK || CCJKLanguage == RentaZo.Common.CCJKLanguage.None) {
					this.SelectionFont = RichTextAdapter.Fonts[0];
                } else if (isCCJK &&
                      (CCJKLanguage == RentaZo.Common.CCJKLanguage.Chinese)){
					SelectionFont = RichTextAdapter.ChineseFonts[0];
				} else if (isCCJK &&
                      (CCJKLanguage == RentaZo.Common.CCJKLanguage.Japanese)) {
					SelectionFont = RichTextAdapter.JapaneseFonts[0];
				} else if (isCCJK && (CCJKLanguage == RentaZo.Common.CCJKLanguage.Korean)) {
					SelectionFont = RichTextAdapter.KoreanFonts[0];
				}
			}
		}

		/// <summary>
		/// Selection start recorded when the left button is not held, or at left press;
		/// OnSelectionChanged compares against it.
		/// </summary>
		int lastselectionStart = -1; //Used for IME hack

		protected override void OnSelectionChanged(EventArgs e) {
			// When the selection reaches the end of the text and its start equals the recorded
			// one, the same range is selected again.
			if (this.SelectionStart + this.SelectionLength >= Text.Length && this.SelectionStart == lastselectionStart) {
				this.Select(this.SelectionStart, this.SelectionLength);
			}

			// During a left-button drag the recorded start keeps the press position rather than
			// following the moving selection.
			if (!leftMouseButtonIsDown) {
				lastselectionStart = this.SelectionStart;
			}

			base.OnSelectionChanged(e);
			// Applied after every selection change, so text typed at the caret always gets the
			// 4-pixel character offset.
			SelectionCharOffset = 4;
		}

		/// <summary>
		/// The IME is reasserted on each focus: NoControl for Japanese, and On for other CCJK
		/// languages if it was Off or NoControl.
		/// </summary>
		protected override void OnEnter(EventArgs e) {
			// Force disabled IME for japanese input
			if (ccjkLanguage == RentaZo.Common.CCJKLanguage.Japanese) {
				this.ImeMode = ImeMode.NoControl;
			} else if (ccjkLanguage != RentaZo.Common.CCJKLanguage.None &&
				(this.ImeMode == ImeMode.Off || this.ImeMode == ImeMode.NoControl)) {
				this.ImeMode = ImeMode.On;
			}

			// Resets the typing font of an empty box before the user types into it.
			FixupFonts();

			isKoreanInput = (isCCJK && ccjkLanguage == RentaZo.Common.CCJKLanguage.Korean);

			base.OnEnter(e);

			SelectionCharOffset = 4;
		}

		protected override void OnDragDrop(DragEventArgs drgevent) {
			base.OnDragDrop(drgevent);
		}

		protected override void OnDragEnter(DragEventArgs drgevent) {
			base.OnDragEnter(drgevent);
		}

		protected override void OnLeave(EventArgs e) {
			base.OnLeave(e);
		}

		/// <summary>
		/// Called by WndProc after the base has processed a left double-click.
		/// </summary>
		protected void RentaZoRichTextBox_DoubleClick(ref Message m) {
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			// Only a Korean box on an IME ProcessKey blocks the two selection/edit messages until
			// KeyUp.
			blockSelectionChangedEvent1 = isKoreanInput && e.KeyData == Keys.ProcessKey;

			// A Chinese box turns the IME back on if something switched it off.
			if (ccjkLanguage == RentaZo.Common.CCJKLanguage.Chinese &&
				(this.ImeMode == ImeMode.Off || this.ImeMode == ImeMode.NoControl)) {
				this.ImeMode = ImeMode.On;
			}

			blockPaint = true;

			Grid parentGrid = null;
			// The editing box sits on a row control whose parent is the grid, so Parent must not
			// be null here. If the grandparent is none of the three grid types, no branch runs and
			// blockPaint stays set until OnKeyUp.
			if (this.Parent.Parent is Grid) { //this is the segmentpairsource/target editbox
				parentGrid = (Grid)this.Parent.Parent;
			}

			// Up and Down move the active row within 0..NumberOfRows-1 and are marked handled even
			// at the edges, so the caret never moves within the text.
			if (parentGrid is ConcordanceGrid) {
				switch (e.KeyCode) {
					case Keys.Down:
						if (parentGrid.ActiveRow < parentGrid.NumberOfRows - 1)
							parentGrid.ActiveRow += 1;
						e.Handled = true;
						break;

					case Keys.Up:
						if (parentGrid.ActiveRow > 0)
							parentGrid.ActiveRow -= 1;
						e.Handled = true;
						break;

					default:
						base.OnKeyDown(e);
						break;
				}
				blockPaint = false;
				return;
			} else if (parentGrid is AlignmentGrid) {
				//Ensure the parent grid handles special keys only. Others are handled by the rentaZoRichTextBox (standard control)
				var grid = (AlignmentGrid)parentGrid;
				// Column 1 uses the first set of row data; any other column uses the second set.
				var numberOfRows = grid.ActiveColumn == 1 ? grid.NumberOfRows1 : grid.NumberOfRows2;
				var row = grid.ActiveColumn == 1 ? grid.ActiveRow : grid.ActiveRow2;
				var selectedRows = grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2;
				switch (e.KeyCode) {
					// Alt/Ctrl+Enter is swallowed. Plain Enter moves to the next row of the active
					// column, or stays put when GetNextRowIndex returns -1, and never inserts a
					// line break.
					case Keys.Enter:
						if (e.Alt || e.Control) {
							e.Handled = true;
						} else {
							if (grid.GetNextRowIndex(row, grid.ActiveColumn) != -1) {
								if (grid.ActiveColumn == 1) {
									grid.ActiveRow = grid.GetNextRowIndex(grid.ActiveRow, 1);
								} else {
									grid.ActiveRow2 = grid.GetNextRowIndex(grid.ActiveRow2, 2);
								}
							}
							e.Handled = true;
						}
						break;

					// Switches column only when the other column has a row at the same index:
					// GetNextRowIndex(row - 1, other) == row. Example: in column 2 at row 4, if
					// column 1's next row after 3 is 4, focus goes to column 1 row 4; if it is 6,
					// the key is left unhandled.
					case Keys.Tab:
						if (grid.ActiveColumn == 2) {
							if (grid.GetNextRowIndex(row - 1, 1) == row) {
								grid.ActiveColumn = 1;
								grid.ActiveRow = row;
								e.Handled = true;
							}
						} else {
							if (grid.GetNextRowIndex(row - 1, 2) == row) {
								grid.ActiveColumn = 2;
								grid.ActiveRow2 = row;
								e.Handled = true;
							}
						}
						break;

					// Down moves the caret inside the text while the selection end is above the
					// last line, unless Shift is held and the row is already selected; only then
					// does it work row-wise.
					case Keys.Down:
						if (e.Alt || e.Control) {
							base.OnKeyDown(e);
						} else {
							if ((!e.Shift || !selectedRows.Contains(row)) && GetLineFromCharIndex(this.SelectionStart + this.SelectionLength) < (this.GetLineCount() - 1)) {
								base.OnKeyDown(e);
								break;
							}
							if (grid.GetNextRowIndex(row, grid.ActiveColumn) != -1) {
								// Shift+Down on an unselected row first extends the text selection
								// to the end. Once it already reaches the end, it clears the text
								// selection, anchors multiSelectStart and selects the row. On an
								// already selected row, a row is deselected when the anchor lies
								// below it.
								if (e.Shift) { //Implicit selection:
									grid.shiftPressed = true;
									//Has row been selected? If not, then select it.
									if (!selectedRows.Contains(row)) {
										//If it wasn't the first selected row, then it means here that the user expanded the selection of the text segment.
										//Do it now:
										bool callSBase = false;
										// Checks whether the caret is at the end of the text by
										// stepping SelectionStart forward one and seeing if it
										// moved, then puts it back.
										if (this.SelectionLength == 0) {
											int ss = this.SelectionStart;
											++this.SelectionStart;
											if (this.SelectionStart == ss)
												callSBase = true;
											this.SelectionStart = ss;
										} else if (this.SelectionStart + this.SelectionLength == this.Text.Length)
											callSBase = true;

										if (!callSBase) {
											this.SelectionLength = this.Text.Length - this.SelectionStart;
											break;
										} else {
											this.SelectionLength = 0;
											grid.multiSelectStart = row;
											grid.SelectRow(row, grid.ActiveColumn, true);
										}
									} else {
										//Only shrink the selection if the user toggled the selection of the current row.
										if (grid.multiSelectStart > row)
											grid.SelectRow(row, grid.ActiveColumn, false);
									}
								}
								// Moves to the next row in the active column and, with Shift,
								// selects that row too.
								if (grid.ActiveColumn == 1) {
									grid.ActiveRow = grid.GetNextRowIndex(grid.ActiveRow, 1);
									row = grid.ActiveRow;
								} else {
									grid.ActiveRow2 = grid.GetNextRowIndex(grid.ActiveRow2, 2);
									row = grid.ActiveRow2;
								}
								if (e.Shift)
									grid.SelectRow(row, grid.ActiveColumn, true);
							}
							// Marked handled even when there is no next row, so the caret does not
							// drop to a new line.
							e.Handled = true;
						}
						break;

					// Mirrors Down: the caret moves natively unless it is on the first line
					// (GetFirstCharIndexOfCurrentLine is 0) or a Shift selection already covers
					// the row.
					case Keys.Up:
						if (e.Alt || e.Control) {
							base.OnKeyDown(e);
						} else {
							if ((!e.Shift || !selectedRows.Contains(row)) && GetFirstCharIndexOfCurrentLine() != 0) {
								base.OnKeyDown(e);
								break;
							}
							if (grid.GetPreviousRowIndex(row, grid.ActiveColumn) != -1) {
								if (e.Shift) { //Implicit selection:
									grid.shiftPressed = true;
									//Has row been selected? If not, then select it.
									if (!selectedRows.Contains(row)) {
										//If it wasn't the first selected row, then it means here that the user expanded the selection of the text segment.
										//Do it now:
										if (this.SelectionStart > 0) {
											// Extends the selection back to index 0 while keeping
											// its end. Example: start 4, length 3 gives end 7, so
											// the selection becomes (0,7).
											int ssLen = this.SelectionStart + this.SelectionLength;
											this.SelectionStart = 0;
											this.SelectionLength = ssLen;
											break;
										} else {
											this.SelectionLength = 0;
											grid.multiSelectStart = row;
											grid.SelectRow(row, grid.ActiveColumn, true);
										}
									} else {
										//Only shrink the selection if the user toggled the selection of the current row.
										if (grid.multiSelectStart < row)
											grid.SelectRow(row, grid.ActiveColumn, false);
									}
								}
								if (grid.ActiveColumn == 1) {
									grid.ActiveRow = grid.GetPreviousRowIndex(row, 1);
									row = grid.ActiveRow;
								} else {
									grid.ActiveRow2 = grid.GetPreviousRowIndex(row, 2);
									row = grid.ActiveRow2;
								}
								if (e.Shift)
									grid.SelectRow(row, grid.ActiveColumn, true);
							}
							e.Handled = true;
						}
						break;

					// Plain Left at index 0 in column 2 jumps to column 1 on the same row when
					// that row exists there. Any modifier keeps native caret movement.
					case Keys.Left:
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else if (this.SelectionStart == 0 && grid.ActiveColumn == 2 && grid.GetNextRowIndex(row - 1, 1) == row) {
							grid.ActiveColumn = 1;
							grid.ActiveRow = row;
							e.Handled = true;
						} else {
							base.OnKeyDown(e);
						}
						break;

					// Plain Right at the end of the text in column 1 jumps to column 2 on the same
					// row when that row exists there.
					case Keys.Right:
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else if (this.SelectionStart == this.Text.Length && grid.ActiveColumn == 1 && grid.GetNextRowIndex(row - 1, 2) == row) {
							grid.ActiveColumn = 2;
							grid.ActiveRow2 = row;
							e.Handled = true;
						} else {
							base.OnKeyDown(e);
						}
						break;

					// Does nothing at the last valid row. Otherwise it targets the row after the
					// last visible one, falling back to the last visible row, and activates the
					// last valid row if scrolling fails.
					case Keys.Next: // Page Down
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							int newRow = 0;
							if (grid.ActiveColumn == 1) {
								if (row == grid.LastValidRow1) {
									//We are already at the end of the document.
									break;
								}
								newRow = grid.GetNextRowIndex(grid.LastVisibleRow, 1);
								if (newRow == -1)
									newRow = grid.LastVisibleRow;
								if (grid.ScrollToRow(newRow, true)) {
									grid.ActiveRow = newRow;
								} else {
									grid.ActiveRow = grid.LastValidRow1;
								}
							} else {
								if (row == grid.LastValidRow2) {
									//We are already at the end of the document.
									break;
								}
								newRow = grid.GetNextRowIndex(grid.LastVisibleRow, 2);
								if (newRow == -1)
									newRow = grid.LastVisibleRow;
								if (grid.ScrollToRow(newRow, true)) {
									grid.ActiveRow2 = newRow;
								} else {
									grid.ActiveRow2 = grid.LastValidRow2;
								}
							}
							e.Handled = true;
						}
						break;

					// Scrolls to the row before the first visible one. Either way, the active row
					// becomes the first valid row at or after the new FirstVisibleRow.
					case Keys.Prior: // Page Up
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							if (grid.ActiveColumn == 1) {
								int newRow1 = grid.GetPreviousRowIndex(grid.FirstVisibleRow, 1);

								if (grid.ScrollToRow(newRow1, true)) {
									newRow1 = grid.GetNextRowIndex(grid.FirstVisibleRow - 1, 1);
									grid.ActiveRow = newRow1;
								} else {
									newRow1 = grid.GetNextRowIndex(grid.FirstVisibleRow - 1, 1);
									grid.ActiveRow = newRow1;
								}
							} else {
								int newRow2 = grid.GetPreviousRowIndex(grid.FirstVisibleRow, 2);

								if (grid.ScrollToRow(newRow2, true)) {
									newRow2 = grid.GetNextRowIndex(grid.FirstVisibleRow - 1, 2);
									grid.ActiveRow2 = newRow2;
								} else {
									newRow2 = grid.GetNextRowIndex(grid.FirstVisibleRow - 1, 2);
									grid.ActiveRow2 = newRow2;
								}
							}
							e.Handled = true;
						}
						break;

					// Ctrl+Shift+Home with no selected rows in the active column falls through to
					// native text selection. Otherwise it activates the column's first row.
					case Keys.Home:
						if (!e.Control) {
							base.OnKeyDown(e);
						} else {
							if (e.Shift && (grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2).Count == 0) {
								base.OnKeyDown(e);
							} else {
								int firstRow;
								if (grid.ActiveColumn == 1) {
									firstRow = grid.ActiveRow = grid.GetNextRowIndex(-1, 1);
								} else {
									firstRow = grid.ActiveRow2 = grid.GetNextRowIndex(-1, 2);
								}

								// row still holds the row active before the jump. It and every
								// earlier row are selected, and firstRow ends at the topmost row
								// visited.
								if (e.Shift) {
									grid.SelectRow(row, grid.ActiveColumn, true);
									int r = row;
									while ((r = grid.GetPreviousRowIndex(r, grid.ActiveColumn)) != -1) {
										grid.SelectRow(r, grid.ActiveColumn, true);
										firstRow = r;
									}
								}

								grid.ScrollToRow(firstRow, false);
								e.Handled = true;
							}
						}
						break;
					// Mirrors Ctrl+Home: it activates the last valid row and, with Shift, selects
					// from the previous active row down to the last row.
					case Keys.End:
						if (!e.Control) {
							base.OnKeyDown(e);
						} else {
							if (e.Shift && (grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2).Count == 0) {
								base.OnKeyDown(e);
							} else {
								int lastRow;
								if (grid.ActiveColumn == 1) {
									lastRow = grid.ActiveRow = grid.LastValidRow1;
								} else {
									lastRow = grid.ActiveRow2 = grid.LastValidRow2;
								}

								if (e.Shift) {
									grid.SelectRow(row, grid.ActiveColumn, true);
									int r = row;
									while ((r = grid.GetNextRowIndex(r, grid.ActiveColumn)) != -1) {
										grid.SelectRow(r, grid.ActiveColumn, true);
										lastRow = r;
									}
								}

								grid.ScrollToRow(lastRow, false);
								e.Handled = true;
							}
						}
						break;

					default:
						base.OnKeyDown(e);
						break;
				}
				blockPaint = false;
				return;
			} else if (parentGrid is TMDirectEditGrid) {
				// Ctrl+Insert, Shift+Insert and Shift/Ctrl+Delete over a selection are the copy,
				// paste and cut chords. They are swallowed here.
				if ((e.Shift || e.Control) && (e.KeyCode == Keys.Insert || (e.KeyCode == Keys.Delete && this.SelectionLength > 0))) {
					// restrict support to writing, not clipboarding!
					e.Handled = true;
					blockPaint = false;
					return;
				}
				// Tells the row before the edit runs. This requires the parent to be a
				// TMDirectEditRow, or the cast throws.
				if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
					((TMDirectEditRow)this.Parent).RTFTextChanged(this);
				//Ensure the parent grid handles special keys only. Others are handled by the rentaZoRichTextBox (standard control)
				Grid grid = (Grid)this.Parent.Parent;
				switch (e.KeyCode) {
					// Plain Enter moves to the next row with no bounds check here; modified Enter
					// is handled natively.
					case Keys.Enter:
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							grid.ActiveRow += 1;
							e.Handled = true;
						}

						break;

					case Keys.Tab:
						TMDirectEditGrid g = (TMDirectEditGrid)grid;
						// Toggles between columns 1 and 2: 3 - 1 = 2 and 3 - 2 = 1.
						g.ActiveColumn = 3 - g.ActiveColumn;
						e.Handled = true;
						break;

					case Keys.Down:
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							// The line is taken from the last character inside the selection, not
							// the position after it. Only when that is the last line does Down
							// move to the next row.
							if (GetLineFromCharIndex(this.SelectionStart + (this.SelectionLength > 0 ? this.SelectionLength - 1 : 0)) < (this.GetLineCount() - 1)) {
								base.OnKeyDown(e);
							} else {
								grid.ActiveRow += 1;
								e.Handled = true;
							}
						}
						break;

					case Keys.Up:
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else if (GetFirstCharIndexOfCurrentLine() > 0) {
							base.OnKeyDown(e);
						} else {
							grid.ActiveRow -= 1;
							e.Handled = true;
						}
						break;

					case Keys.Left:
						if (e.Alt || e.Control) {
							base.OnKeyDown(e);
						} else {
							TMDirectEditGrid tmGrid1 = (TMDirectEditGrid)grid;
							int ss = this.SelectionStart;
							// At index 0, plain Left moves into column 1 with the caret at its
							// end, or just collapses the selection in column 1. Shift+Left at 0 is
							// swallowed.
							if (ss == 0) {
								if (!e.Shift) {
									if (tmGrid1.ActiveColumn == 2) {
										tmGrid1.ActiveColumn = 1;
										RichTextBox rtb1 = tmGrid1.ActiveTextBox;
										rtb1.Select(rtb1.Text.Length, 0);
									} else {
										this.Select(0, 0);
									}
								}
								e.Handled = true;
							} else if (e.Shift) {
								base.OnKeyDown(e);
							} else {
								// Walks back one character at a time while it is in SymbolColor
								// and not "{", so one press skips a whole tag. Example: in
								// "ab{x}c" with "{x}" coloured and the caret at 5, the checks read
								// "}", "x" and then stop on "{", leaving the caret at 2.
								this.SelectionLength = 1;
								while ((this.SelectionStart = --ss) > 0 && this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb() && this.SelectedText != "{") {
								}
								this.SelectionLength = 0;
								e.Handled = true;
							}
						}
						break;

					case Keys.Right:
						if (e.Alt || e.Control) {
							base.OnKeyDown(e);
						} else {
							TMDirectEditGrid tmGrid4 = (TMDirectEditGrid)grid;
							int ss = this.SelectionStart + this.SelectionLength;
							// At the end of the text, plain Right moves into column 2 with the
							// caret at its start, or just collapses the selection in column 2.
							if (ss == Text.Length) {
								if (!e.Shift) {
									if (tmGrid4.ActiveColumn == 1) {
										tmGrid4.ActiveColumn = 2;
										RichTextBox rtb4 = tmGrid4.ActiveTextBox;
										rtb4.Select(0, 0);
									} else {
										this.Select(Text.Length, 0);
									}
								}
								e.Handled = true;
							} else if (e.Shift) {
								base.OnKeyDown(e);
							} else {
								// Walks forward from the selection end while each character is in
								// SymbolColor and not "}", so the caret crosses a tag's body in
								// one press.
								this.SelectionStart = ss;
								this.SelectionLength = 1;
								while ((this.SelectionStart = ++ss) < Text.Length && this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb() && this.SelectedText != "}") {
								}
								this.SelectionLength = 0;
								e.Handled = true;
							}
						}
						break;

					case Keys.Next: // Page Down
						// Page Down and Page Up scroll one row past the last fully visible row, or
						// one before the first.
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							((TMDirectEditGrid)grid).ScrollToRow(((TMDirectEditGrid)grid).LastFullyVisibleRow + 1, true);
							e.Handled = true;
						}
						break;

					case Keys.Prior: // Page Up
						if (e.Alt || e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							((TMDirectEditGrid)grid).ScrollToRow(((TMDirectEditGrid)grid).FirstFullyVisibleRow - 1, true);
							e.Handled = true;
						}
						break;

					case Keys.Back:

						// With the caret at 0 and nothing selected, Backspace is left to the
						// native control.
						if (this.SelectionStart == 0 && this.SelectionLength == 0) {
							base.OnKeyDown(e);
							break;
						}

						//if the select is not empty, make sense to freeze the selection. Else trye to see if the next char begongs to a tag and should be moved there.
						if (this.SelectionLength != 0) {
							//this will happen when the user inserts with ctrl-V into a grid, for example.
							int minus;
							// A selection that cuts into a tag is widened to whole tags before the
							// native delete. The start moves back to the "{" and the end moves
							// forward to the "}". Example: in "ab{x}c" selecting "x}c" (3,3)
							// becomes (2,4), "{x}c".
							int len = this.SelectionLength;

							this.SelectionLength = 1;
							minus = 0;

							while (this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb() && this.SelectedText != "{") {
								this.SelectionStart -= 1;
								minus++;
							}

							this.SelectionLength = len + minus;

							minus = 0;

							int orig = this.SelectionStart;
							len = this.SelectionLength;

							this.SelectionStart = orig + len - 1;
							this.SelectionLength = 1;

							while (this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb() && this.SelectedText != "}") {
								this.SelectionStart += 1;
								minus++;
							}

							this.Select(orig, len + minus);

							// Protection is lifted so the native Backspace can remove the symbol
							// characters.
							this.SelectionProtected = false;

							//Finally, let the base do it's job...
							base.OnKeyDown(e);

							break;
						}

						{
							// With no selection, scans back over SymbolColor characters from the
							// caret and stops at the start of the text or at an earlier "}", so a
							// neighbouring tag is not taken. Example: "{a}{b}" with the caret at 6
							// selects (3,3), "{b}", and deletes it in one key.
							int minus = 1;

							int ss = this.SelectionStart;
							int sl = this.SelectionLength;

							//Select el final de la tag
							this.Select(ss - minus, 1);
							while (this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb()) {
								minus++;
								if (ss - minus < 0)
									break;
								this.Select(ss - minus, 1);
								if (this.SelectedText == "}")
									break;
							}


							// minus == 1 means the character before the caret is not a symbol, so
							// the selection is restored and Backspace runs natively.
							if (minus != 1) {
								this.Select(ss - minus + 1, minus - 1);

								this.SelectionProtected = false;
								this.SelectedText = "";
								e.Handled = true;
							} else {
								this.Select(ss, sl);
								base.OnKeyDown(e);
							}
						}
						break;

					case Keys.Delete:
						// At the end of the text, Delete is left to the native control.
						if (this.SelectionStart == this.Text.Length) {
							base.OnKeyDown(e);
							break;
						}

						//if the select is not empty, make sense to freeze the selection. Else trye to see if the next char begongs to a tag and should be moved there.
						if (this.SelectionLength != 0) {
							//this will happen when the user inserts with ctrl-V into a grid, for example.
							int minus;
							// Same widening as for Backspace: a selection touching a tag grows to
							// cover the whole "{...}" before the native delete.
							int len = this.SelectionLength;

							this.SelectionLength = 1;
							minus = 0;

							while (this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb() && this.SelectedText != "{") {
								this.SelectionStart -= 1;
								minus++;
							}

							this.SelectionLength = len + minus;

							minus = 0;

							int orig = this.SelectionStart;
							len = this.SelectionLength;

							this.SelectionStart = orig + len - 1;
							this.SelectionLength = 1;
							while (this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb() && this.SelectedText != "}") {
								this.SelectionStart += 1;
								minus++;
							}

							this.SelectionStart = orig;
							this.SelectionLength = len + minus;

							this.SelectionProtected = false;

							//Finally, let the base do it's job...
							base.OnKeyDown(e);
							break;
						}

						{
							// With no selection, scans forward over SymbolColor characters and
							// stops at the end of the text or at the next "{". Example: "a{x}{y}"
							// with the caret at 1 deletes (1,3), "{x}", as one unit.
							int minus = 0;
							int ss = this.SelectionStart;

							int sl = this.SelectionLength;
							this.Select(ss + minus, 1);
							while (this.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb()) {
								minus++;
								if (ss + minus >= Text.Length)
									break;
								this.Select(ss + minus, 1);
								if (this.SelectedText == "{")
									break;
							}

							// minus == 0 means the character after the caret is not a symbol, so
							// Delete runs natively.
							if (minus != 0) {
								this.Select(ss, minus);

								this.SelectionProtected = false;
								this.SelectedText = "";
								e.Handled = true;
							} else {
								this.Select(ss, sl);
								base.OnKeyDown(e);
							}
						}
						break;

					case Keys.Home:
						// Ctrl+Home scrolls to row 0 and Ctrl+End scrolls to VirtualSize - 1. With
						// Shift or without Ctrl, the keys act on the text.
						if (!e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							grid.ScrollToRow(0, false);
							e.Handled = true;
						}
						break;

					case Keys.End:
						if (!e.Control || e.Shift) {
							base.OnKeyDown(e);
						} else {
							grid.ScrollToRow(((TMDirectEditGrid)grid).VirtualSize - 1, false);
							e.Handled = true;
						}
						break;

					default:
						base.OnKeyDown(e);
						break;
				}
				blockPaint = false;
				return;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e) {
			// In an empty box, the character offset is applied to a select-all, and then the caret
			// is put back, so the first typed character gets it.
			if (Text.Length == 0) {
				int selectionStart = this.SelectionStart;
				int selectionLenth = this.SelectionLength;
				SelectAll();
				SelectionCharOffset = 4;
				this.SelectionStart = selectionStart;
				this.SelectionLength = selectionLenth;
			}

			// When that marker text starts at index 1, the first character is selected so the
			// offset can be reapplied, and the caret is then restored.
			if (Text.IndexOf("0001000000ffff") == 1) {
				// Hack for broken fonts in rtf - Xara Textart
				// Must walk around this damn bug in richedit!
				int selectionStart = this.SelectionStart;
				int selectionLenth = this.SelectionLength;
				this.SelectionStart = 0;
				this.SelectionLength = 1;
				SelectionCharOffset = 4;
				this.SelectionStart = selectionStart;
				this.SelectionLength = selectionLenth;
			}


			// Escape and tab characters never reach the text; the '\t' case below is not reached
			// for that reason.
			if (e.KeyChar == (char)Keys.Escape || e.KeyChar == '\t') {
				e.Handled = true;
				return;
			}

			switch (e.KeyChar) {
				case '\t':
					e.Handled = true;
					break;
				// On '>', the text before the caret is parsed for an opening tag. A recognised and
				// matched tag records in foundITagPos the index where it starts, and a
				// non-negative pos swallows the '>'.
				case '>':
					if (this.Parent is SegmentPairRowBase) {
						SegmentPairRowBase r = (SegmentPairRowBase)this.Parent;

						XmlITag[] token = r.XmlITags;
						if (token != null) {
							string postag = this.Text.Substring(0, this.SelectionStart);
							RentaZo.Common.ITag it = this.findPossibelInlineTag(postag, token, RentaZo.Common.ITagType.Start);
							if (it != null) {
								if (it.Position >= 0) {
									// The start index is the caret minus the tag's typed length.
									// For example, with `[img src="a.png"` just typed it is the
									// caret minus 16.
									foundITagPos = this.SelectionStart - this.findInlineTagLength(it);
								}
								this.handleInlineTagTypedIn(this, it, 0);

								if (it.pos >= 0)
									e.Handled = true;
							}
						}
					}
					break;
				// On ']', a closing tag is tried first and a start-end tag second. A found closing
				// tag returns at once, skipping the Ctrl and row-notification steps below.
				case ']':
					if (this.Parent is SegmentPairRowBase) {
						SegmentPairRowBase r = (SegmentPairRowBase)this.Parent;

						XmlITag[] token = r.XmlITags;
						if (token != null) {
							string postag = this.Text.Substring(0, this.SelectionStart);
							RentaZo.Common.ITag itp = this.findPossibleCoseTag(postag, token);

							if (itp != null) {
								this.handleInlineTagTypedIn(this, itp, 0);
								if (itp.pos >= 0)
									e.Handled = true;
								return;
							} else {
								RentaZo.Common.ITag it = this.findPossibelInlineTag(postag, token, RentaZo.Common.ITagType.StartEnd);

								if (it != null) {
									this.handleInlineTagTypedIn(this, it, 0);
									if (it.pos >= 0)
										e.Handled = true;
								}
							}
						}
					}
					break;

			}
			// After a Ctrl key-up, Space and Tab are swallowed and the row is not notified of a
			// change.
			if (controllpressed) {
				if (e.KeyChar == ' ' || e.KeyChar == '\t') {

					e.Handled = true;
				}

				return;

			}

			// If the parent that the control sits on
			// is a TMDirectEditRow row, then let it
			// know that the text has changed...
			if (this.Parent is TMDirectEditRow) {
				((TMDirectEditRow)this.Parent).RTFTextChanged(this);
			}
		}

		/// <summary>
		/// Collects characters backwards from the end until '&lt;'. It gives up, returning null, on
		/// reaching the start or whitespace. Example: "abc &lt;b" yields name "b" with Position 4
		/// when "b" is among the row's tags; "x b" yields null.
		/// </summary>
		private RentaZo.Common.ITag findPossibleCoseTag(string postag, XmlITag[] itags) {
			RentaZo.Common.ITag it = null;
			if (postag.Length > 0) {
				string tag = "";
				while (postag[postag.Length - 1] != '<') {
					tag = postag[postag.Length - 1] + tag;
					postag = postag.Remove(postag.Length - 1);
					if (postag.Length == 0) {
						tag = "";
						break;
					}
					if (char.IsWhiteSpace(postag[postag.Length - 1])) {
						tag = "";
						break;
					}
				}
				if (tag.Length > 0) {
					it = new RentaZo.Common.ITag(RentaZo.Common.ITagType.End, -1);
					it.Attributes = new RentaZo.Common.Attr[0];
					it.PlaceHolder = false;
					it.Name = tag;
					postag = postag.Remove(postag.Length - 1);
					// Position and PlaceHolder are set only when the name matches one of the row's
					// tags.
					for (int i = 0; i < itags.Length; ++i) {
						if (itags[i].Name == it.Name) {
							it.PlaceHolder = itags[i].Placeholder;
							it.Position = postag.Length;
							break;
						}
					}
				}
			}
			return it;
		}

		/// <summary>
		/// Recognises either `[name` or `[name a="v" b='w'` ending just before the caret.
		/// Attributes are peeled off from the right and prepended, so they end up in typed order.
		/// Any malformed part nulls attributi, and then no tag is returned.
		/// </summary>
		private RentaZo.Common.ITag findPossibelInlineTag(string postag, XmlITag[] itags, RentaZo.Common.ITagType type) {
			RentaZo.Common.ITag it = null;
			if (postag.Length > 0) {
				char last = postag[postag.Length - 1];
				// Example: `[img src="a.png"` peels off src = "a.png", trims the space, finds 'g'
				// is not a quote and stops. Then it reads back to '[' for name "img", giving
				// Position 0 if "img" is a known tag.
				if (last == '"' || last == '\'') {
					bool found = true;
					RentaZo.Common.Attr[] attributi = new RentaZo.Common.Attr[0];
					while (found) {
						postag = postag.Remove(postag.Length - 1);
						int posBegin = postag.LastIndexOf(last);
						if (posBegin >= 0) {
							string valString = postag.Substring(posBegin + 1);
							postag = postag.Remove(posBegin);
							string attrName = "";
							if (postag.Length > 0) {
								if (postag[postag.Length - 1] == '=') {
									postag = postag.Remove(postag.Length - 1);
									if (postag.Length > 0) {
										// The attribute name runs back to the nearest whitespace.
										// Reaching the start of the text first means the pattern
										// fails.
										while (!char.IsWhiteSpace(postag[postag.Length - 1])) {
											attrName = postag[postag.Length - 1] + attrName;
											postag = postag.Remove(postag.Length - 1);
											if (postag.Length == 0) {
												found = false;
												attrName = "";
												attributi = null;
												break;
											}
										}
									} else {
										found = false;
										attributi = null;
										break;
									}
								} else {
									found = false;
									attributi = null;
									break;
								}
							} else {
								found = false;
								attributi = null;
								break;
							}
							if (attrName.Length > 0) {
								RentaZo.Common.Attr[] newattrs = new RentaZo.Common.Attr[attributi.Length + 1];
								newattrs[0] = new RentaZo.Common.Attr();
								newattrs[0].Name = attrName;
								newattrs[0].Value = valString;
								newattrs[0].TextHolderSegment = -1;
								for (int i = 0; i < attributi.Length; ++i) {
									newattrs[i + 1] = attributi[i].Clone();
								}
								attributi = newattrs;
							} else {
								found = false;
								attributi = null;
								break;
							}
							postag = postag.TrimEnd();
							if (postag.Length > 0) {
								last = postag[postag.Length - 1];
								if (last == '"' || last == '\'') {
									found = true;
									continue;
								} else {
									found = false;
									break;
								}
							} else {
								found = false;
								attributi = null;
								break;
							}
						} else {
							found = false;
							attributi = null;
							break;
						}
					}
					string tag = "";
					if (postag.Length > 0) {
						while (postag[postag.Length - 1] != '[') {
							tag = postag[postag.Length - 1] + tag;
							postag = postag.Remove(postag.Length - 1);
							if (postag.Length == 0) {
								tag = "";
								break;
							}
							if (Char.IsWhiteSpace(postag[postag.Length - 1])) {
								tag = "";
								break;
							}
						}
					}
					if (tag.Length > 0 && attributi != null) {
						postag = postag.Remove(postag.Length - 1);
						it = new RentaZo.Common.ITag(RentaZo.Common.ITagType.Start, -1);
						it.Attributes = attributi;
						it.Name = tag;
						it.PlaceHolder = false;
						for (int i = 0; i < itags.Length; ++i) {
							if (itags[i].Name == tag) {
								it.Position = postag.Length;
								it.PlaceHolder = itags[i].Placeholder;
								break;
							}
						}
					}
				} else {
					// Without quotes, the name is everything after the last '['. It must be
					// non-empty and hold no whitespace. Example: "see [br" gives "br" at Position
					// 4.
					int posIni = postag.LastIndexOf('[');
					if (posIni >= 0 && posIni < postag.Length - 1) {
						string tag = postag.Substring(posIni + 1);
						postag = postag.Remove(posIni + 1);
						bool corretto = true;
						for (int i = 0; i < tag.Length; ++i) {
							if (Char.IsWhiteSpace(tag[i])) {
								corretto = false;
								break;
							}
						}
						if (corretto) {
							postag = postag.Remove(postag.Length - 1);
							it = new RentaZo.Common.ITag(RentaZo.Common.ITagType.Start, -1);
							it.Attributes = new RentaZo.Common.Attr[0];
							it.Name = tag;
							it.PlaceHolder = false;
							for (int i = 0; i < itags.Length; ++i) {
								if (itags[i].Name == tag) {
									it.Position = postag.Length;
									it.PlaceHolder = itags[i].Placeholder;
									break;
								}
							}
						}
					}
				}
			}
			// A matched tag is checked for every Required attribute of its definition, by name.
			// Any missing one resets Position to -1, so handleInlineTagTypedIn shows the message.
			// This relies on Position being non-negative only after a name match, so itok finds
			// that definition.
			if (it != null) {
				if (it.Position >= 0) {
					int itok = 0;
					for (; itok < itags.Length; ++itok) {
						if (itags[itok].Name == it.Name)
							break;
					}
					bool ok = true;
					for (int i = 0; i < itags[itok].Attributes.Length; ++i) {
						if (itags[itok].Attributes[i].Required) {
							bool fnd = false;
							for (int k = 0; k < it.Attributes.Length; ++k) {
								if (it.Attributes[k].Name == itags[itok].Attributes[i].Name) {
									fnd = true;
									break;
								}
							}
							if (!fnd)
								ok = false;
						}
					}
					if (!ok) {
						it.Position = -1;
					}
				}
				// The type the caller asked for replaces the Start type set during parsing.
				it.Type = type;
			}
			return it;
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			// KeyUp ends the Korean IME message block and records Ctrl and Shift for later key
			// presses and for the grid.
			blockSelectionChangedEvent1 = false;

			controllpressed = e.Control;
			if (this.Parent.Parent is Grid) {
				((Grid)this.Parent.Parent).shiftPressed = e.Shift;
			}
			if (e.Control && !e.Alt) {
				switch (e.KeyValue) {
					// Ctrl+A with nothing selected selects from 0, shrinking the length by one
					// until some text is actually selected or the length runs out.
					case (char)Keys.A:
						if (!e.Shift) {
							int l = this.Text.Length;
							while (this.SelectedText.Length == 0 && l > 0) {
								this.Select(0, l--);
							}
						}
						break;
					// Ctrl+numpad minus types an en dash, Ctrl+Shift+Space a no-break space, and
					// Ctrl+Shift+minus a non-breaking hyphen over the selection.
					case (char)Keys.Subtract:
						this.SelectedText = "–";
						e.Handled = true;
						break;
					case (char)Keys.Space:
						if (e.Shift) {
							this.SelectedText = "\u00A0";
							e.Handled = true;
						}
						break;
					case (char)Keys.OemMinus:
						if (e.Shift) {
							this.SelectedText = "‑";
						}
						break;

				}
			}
			if (!e.Control) {
				// Alt+numpad minus without Ctrl types an em dash.
				if (e.Alt && e.KeyValue == (char)Keys.Subtract) {
					this.SelectedText = "—";
					e.Handled = true;
				}
			}

			// The context-menu key opens the grid's right-click handling at the caret's position,
			// as a mouse right-click would.
			if (e.KeyValue == (char)Keys.Apps && this.Parent.Parent is Grid) {
				Grid grid = (Grid)this.Parent.Parent;
				grid.SendRichTextBoxRightClk(this, this.SelectionStart, this.GetPositionFromCharIndex(this.SelectionStart));
			}

			// Paints are allowed again before the base raises KeyUp.
			blockPaint = false;
			base.OnKeyUp(e);
		}

		protected override void OnTextChanged(EventArgs e) {

			base.OnTextChanged(e);
			// The RTF is compared in full, so formatting-only edits also count as changes, while
			// events that leave the RTF identical return here.
			string currentRtf = Rtf;
			if (currentRtf == lastRtf) {
				return;     // if it's just selection change e.g.
			}
			lastRtf = currentRtf;

			if (ShouldBeResized != null) {
				ShouldBeResized(this, e);
			}

			if (isCCJK) {
				// A CCJK box scrolls up by its whole line count, bringing the first line back into
				// view after each content change.
				ScrollLines(-GetLineCount());
			}

		}

		protected override void WndProc(ref Message m) {

			// The base handles the double-click first, and then the hook runs.
			if (m.Msg == WM_LBUTTONDBLCLK) {
				base.WndProc(ref m);

				RentaZoRichTextBox_DoubleClick(ref m);
				return;
			}

			if (m.Msg == WM_MOUSEWHEEL) {
				base.WndProc(ref m);
				return;
			}
			// Paint messages are dropped while any of the three suppression states is active.
			if (m.Msg == WM_PAINT) {
				if (blockLayout || blockPaint || inPreserveScope > 0) {
					return;
				}
			}
			if (m.Msg == 8270 || m.Msg == 8465) { // 0x204E && 0x2111, strange selection and edit messages that slow down rentaZo tremendously
				// These two messages are dropped only during a Korean IME key or an open
				// SelectionReserveScope.
				if (blockSelectionChangedEvent1 || inPreserveScope > 0) {
					return;
				}
			}
			base.WndProc(ref m);
		}

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
			// OnKeyPress isn't enough to postpone application-specific key handling until the control itself did all the main key handling
			// we have to use this overridden method to see everything that happens before the control's main key handling algorithms
			if (this.ReadOnly && e.Modifiers == Keys.Control) {
				switch (e.KeyCode) {
					case Keys.L:
					case Keys.J:
					case Keys.R:
					case Keys.E:
						Form formTop = this.TopLevelControl as Form;
						if (formTop != null && formTop.KeyPreview) {
							PostMessage(formTop.Handle, WM_KEYDOWN, (int)e.KeyData, 0);
						}
						break;
				}
			}
			base.OnPreviewKeyDown(e);
		}

		public int GetLineCount() {
			// EM_GETLINECOUNT counts wrapped display lines and returns 1 for an empty control.
			return (int)SendMessage(Handle, EM_GETLINECOUNT, 0, 0);
		}

		public int GetFirstVisibleLine() {
			return (int)SendMessage(Handle, EM_GETFIRSTVISIBLELINE, 0, 0);
		}

		public int ScrollLines(int lineCount) {
			// The value goes in lParam as a vertical line count; a negative value scrolls up.
			return (int)SendMessage(Handle, EM_LINESCROLL, 0, lineCount);
		}

		public int SetOptions(int options) {
			return (int)SendMessage(Handle, EM_SETOPTIONS, ECOOP_SET, options);
		}

		public int GetHeightWithLines(int lineCount) {
			// Example: lineHeight 23 and 3 lines give 69 pixels.
			return lineHeight * lineCount;
		}

		public int GetLineHeight() {
			return lineHeight;
		}

		public int GetLineLength(int lineNumber) {
			// EM_LINELENGTH takes a character index, so the line number is first converted to its
			// first character's index. The result excludes the line break.
			return (int)SendMessage(Handle, EM_LINELENGTH, GetFirstCharIndexFromLine(lineNumber), 0);
		}

		/// <summary>
		/// Get Caret position.
		/// </summary>
		/// <returns>Caret position</returns>
		public System.Drawing.Point GetCaretPosition() {
			System.Drawing.Point caret;
			// The BOOL result is not checked. The point is in the client coordinates of the window
			// that owns the caret.
			GetCaretPos(out caret);
			return caret;
		}

		/// <summary>
		/// Get caret position for alignment.
		/// </summary>
		/// <returns>Caret position</returns>
		public System.Drawing.Point GetCarretAbsolutePositionForSpelling() {
			//Get caret position in this control.
			System.Drawing.Point position = GetCaretPosition();

			// Returns the client-relative caret point from GetCaretPosition unchanged.
			return position;
		}

		public void EnableScrolling() {
			// The RTF is saved and put back around the ScrollBars change so content and tag
			// symbols survive it. Then the options are set from scratch, with auto vertical scroll
			// on.
			string rtf = Rtf;
			ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			Rtf = rtf;
			this.Update();
			SetOptions(ECO_AUTOVSCROLL | ECO_WANTRETURN | ECO_SAVESEL | (!HideSelection ? ECO_NOHIDESEL : 0) | (ReadOnly ? ECO_READONLY : 0));
		}

		public void DisableScrolling() {
			// Same sequence as EnableScrolling, but without ECO_AUTOVSCROLL, so the box no longer
			// scrolls to follow the caret.
			string rtf = Rtf;
			ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			Rtf = rtf;
			this.Update();
			SetOptions(ECO_WANTRETURN | ECO_SAVESEL | (!HideSelection ? ECO_NOHIDESEL : 0) | (ReadOnly ? ECO_READONLY : 0));
		}

		/// <summary>
		/// Save the number of symbols in this text box.
		/// </summary>
		public void SaveSymbolNums() {
			// Counts formatting tags in the current RTF for a later RestoreNumberofSymbols.
			this.origSymbolsNum = RichTextAdapter.CountFormattingTags(Rtf);
		}

		/// <summary>
		/// Restore the number of symbols.
		/// </summary>
		public void RestoreNumberofSymbols() {


			int actual = RichTextAdapter.CountFormattingTags(Rtf);

			// Brings the tag count back to the saved one. Example: saved 3 and now 5 keeps only
			// the first 3 tags; saved 3 and now 1 inserts two part images at the current
			// selection, each with index 0.
			if (origSymbolsNum != actual) {

				if (origSymbolsNum < actual) {
					// there are more symbols in the text now

					//Remove the last formatting symbols.
					this.Rtf =
						RichTextAdapter.KeepFirstKFormattingTags(origSymbolsNum,
							this.Rtf, false, this.SourceSide, true);
					RtbTweaker.UnTweakSpecialChars(this); // otherwise, saving fails
				} else {
					// Insert gap symbols to fix their original count.
					for (int i = actual; i < origSymbolsNum; i++) {
						InsertSegmentPart(0);
					}
				}
			}
		}

		/// <summary>
		/// Insert a segemnt part image at the current selection.
		/// </summary>
		/// <param name="toinsert">The segment part to insert.</param>
		public void InsertSegmentPart(int toinsert) {
			// Wraps the part image RTF in a minimal RTF header and replaces the current selection
			// with it.
			this.SelectedRtf = "{\\rtf1\\ansi\\ansicpg1250\\deff0\\deflang1033\\uc1 " + RTFSegmentConverter.makeSegmentPartImageAsRTF(toinsert) + "}";

		}

		/// <summary>
		/// Returns a black and white image depending of the int parameter i.
		/// </summary>
		/// <returns></returns>
		public static Bitmap GetFormatTagBitmap(int i) {
			// Delegates straight to RTFSegmentConverter for the bitmap of part i.
			return RTFSegmentConverter.GetSegmentPartBitmap(i);
		}


		//Used for the tooltip.
		int foundITagPos = -1;

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			// Returns early unless the box is hosted two levels inside a Grid.
			if (this.Parent == null || this.Parent.Parent == null) {
				return;
			}

			if (!(this.Parent.Parent is Grid)) {
				return;
			}
			Grid grid = (Grid)this.Parent.Parent;
			Point p = new Point(e.X, e.Y);
		}

		/// <summary>
		/// Handles the lebt mouse button for the shift selection hack
		/// </summary>
		private bool leftMouseButtonIsDown = false;

		protected override void OnMouseDown(MouseEventArgs e) {

			if (e.Button == MouseButtons.Left) {
				// A left press records the start that OnSelectionChanged compares against for the
				// rest of the drag.
				leftMouseButtonIsDown = true;
				lastselectionStart = this.SelectionStart;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {

			if (e.Button == MouseButtons.Left) {
				leftMouseButtonIsDown = false;
			} else if (e.Button == MouseButtons.Right) {
				Point p = new Point(e.X, e.Y);
				int index = this.SelectionStart;
				// A right-click with no selection first moves the caret to the clicked character;
				// with a selection, index stays its start.
				if (this.SelectionLength == 0) {
					index = this.GetCharIndexFromPosition(p);

					/* Workaround for x410 */
					if (index == this.Text.Length - 1) {
						//Trying to identify position difference of this method and the one used in the rentaZoRichTextBox:
						p.X -= 8;
						if (index == this.GetCharIndexFromPosition(p))
							//All right - we are here: we moved onto final '\n' and the rentaZoRichTextBox index must increment:
							index += 1;
						//Put back original position:
						p.X += 8;
					}

					this.SelectionStart = index;
				}
				if (this.Parent.Parent is Grid) {
					Grid grid = (Grid)this.Parent.Parent;
					// The grid receives the resolved index and the original click point.
					grid.SendRichTextBoxRightClk(this, index, p);
				}
			}
			base.OnMouseUp(e);
		}

		private ISegmentPairSourceControlEx getParentSegmentPairSourceControl() {
			return null;
		}

		private void handleInlineTagTypedIn(object sender, RentaZo.Common.ITag itagToInsert, int pos) {
			// Only a tag with negative Position, unknown or missing a required attribute, produces
			// the message box. sender and pos are not read.
			if (itagToInsert.Position < 0) {
				MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.ITagBody"),
					RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.ITagTitle"),
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private string GetToolTip(int pos) {
			return "";
		}

		public void SendKeyDownEvent(KeyEventArgs e) {
			// Lets other code push a key through this box's grid routing as if it had been pressed
			// here.
			this.OnKeyDown(e);
		}

		private int findInlineTagLength(RentaZo.Common.ITag tag) {
			// Length of `[name` plus, per attribute, a space, the name, '=', two quotes and the
			// value. Example: `[img src="a.png"` is 1 + 3 + (1 + 3 + 1 + 1 + 5 + 1) = 16.
			int l = 1 + tag.Name.Length;

			for (int i = 0; i < tag.Attributes.Length; ++i) {
				l += 1 + tag.Attributes[i].Name.Length + 1 + 1 + tag.Attributes[i].Value.Length + 1;
			}

			return l;
		}
	}
}
