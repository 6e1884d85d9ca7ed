using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using MouseSB;
using RentaZo.Controls.EditBox;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Termbase.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Application;
using RentaZo.Languages;
using SegmentConverter = RentaZo.Controls.SegmentConverter;

namespace RentaZo.Translation
{
	/// <summary>
	/// User interface control for a single row showing one translations hit.
	/// </summary>
	[NonLocalized]
	public class TranslationHitRow : UserControl, IRow<ITextPairProvider>, ISB
	{
		#region Private embedded type

		/// <summary>
		/// By default, WinForms label controls don't render differently when disabled. This one 
		/// does if you set its own Enabled property to false. Doesn't break the visible style 
		/// setting and it doesn't propagate down to children while still inheriting the parent's
		/// enabled state.
		/// </summary>
		private class EnabledStyleLabel : Label
		{
			/// <summary>
			/// By default, WinForms label controls don't render differently when disabled. 
			/// This one does if you set its own Enabled property to false. Doesn't break 
			/// the visible style setting and it doesn't propagate down to children while 
			/// still inheriting the parent's enabled state.
			/// </summary>
			/// <param name="e">Paint event arguments.</param>
			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				// When this label is disabled, its text is drawn again over the base painting in
				// ForeColor, aligned as TextAlign says.
				if (!this.Enabled)
				{
					// TextFormatFlags.Default is zero, so top and left alignments add nothing;
					// MiddleRight, for example, yields VerticalCenter | Right.
					TextFormatFlags flags = TextFormatFlags.Default;

					if (TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.TopRight)
						flags |= TextFormatFlags.Default;
					else if (TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.MiddleRight)
						flags |= TextFormatFlags.VerticalCenter;
					else if (TextAlign == ContentAlignment.BottomLeft || TextAlign == ContentAlignment.BottomCenter || TextAlign == ContentAlignment.BottomRight)
						flags |= TextFormatFlags.Bottom;

					if (TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.BottomLeft)
						flags |= TextFormatFlags.Default;
					else if (TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.BottomCenter)
						flags |= TextFormatFlags.HorizontalCenter;
					else if (TextAlign == ContentAlignment.TopRight || TextAlign == ContentAlignment.MiddleRight || TextAlign == ContentAlignment.BottomRight)
						flags |= TextFormatFlags.Right;

					TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientRectangle, this.ForeColor, flags);
				}
			}
		}

		#endregion

		#region ISB

		/// <summary>
		/// Gets the SBH object instance.
		/// </summary>
		public SBH SBH => _SBH;

		/// <summary>
		/// This event is fired when this object, or any of the objects that share buddy status with
		/// it, receive a MouseEventDragDrop event.
		/// </summary>
		public event DragDropHandler DragDropH;

		/// <summary>
		/// This event is fired when this object, or any of the objects that share buddy status with
		/// it, receive a MouseEventDragOver event.
		/// </summary>
		public event DragOverHandler DragOverH;

		/// <summary>
		/// This event is fired when this object, or any of the objects that share buddy status with
		/// it, receive a MouseEventHiddenCursor event.
		/// </summary>
		public event HiddenCursorDelegate HiddenCursor;

		/// <summary>
		/// Called when the mouse enters the ISB. Determines not only the object that contains
		/// the mouse, but also the point where it points exactly.
		/// </summary>
		/// <param name="sender">The sender of the mouse event. If the event was captured
		/// by its buddy, then this is the buddy.</param>
		/// <param name="e">Mouse event arguments. Its X and Y properties are set to the local
		/// coordinates of the mouse relative to this object.</param>
		/// <param name="m">The mouse event type.</param>
		/// <param name="sink">If true, this is a buddy that received this event. If false,
		/// this is the actual object that contains the mouse.</param>
		/// <returns></returns>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink) => true;

		/// <summary>
		/// Called when the left mouse button is released.
		/// </summary>
		/// <param name="sender">The object whose MouseMg function received the event.</param>
		/// <returns>True if the left button shouldn't be released on this object. If the mouse
		/// hovers over this object and several new objects (not on this one anymore) share the
		/// same renter, the default button release will be disabled if all the other objects
		/// return true from their OnLeftMouseClick implementations. If false, button release will be enabled.</returns>
		public bool OnMouseLeft(object sender) => false;

		#endregion

		#region IRow

		/// <summary>
		/// Fired when edited data that may be lost is asked to be saved before being
		/// replaced by new data.
		/// </summary>
		public event IRowFlushEditedDataHandler FlushEditedData;

		/// <summary>
		/// Fired when the size of the row changes internally without SetSize being called.
		/// </summary>
		public event IRowItemSizeChangedHandler ItemSizeChanged;

		/// <summary>
		/// Fired when the user presses a key and the row doesn't use it.
		/// </summary>
		public event IRowKeyPressedHandler KeyPressed;

		/// <summary>
		/// Gets the minimum height this row needs. Must be less than or equal to 1.
		/// </summary>
		public int MinimumHeight => MinRowHeightFromLines();

		/// <summary>
		/// Gets or sets whether this row is the active row of its grid.
		/// </summary>
		public bool Active
		{
			get => active;
			set 
			{
				// Colors are repainted only when the value changes.
				if (active != value)
				{
					active = value;
					updateBgColor();
				}
			}
		}

		/// <summary>
		/// Gets or sets an informational number about the number of lines of
		/// text displayed in this row. Does not need to be exact. If this number
		/// is negative, the other two will be ignored and the grid will draw
		/// its last modify icon where needed.
		/// </summary>
		public int RowCount
		{
			// The row keeps no line count, so the value is discarded.
			set { }
		}

		/// <summary>
		/// Gets or sets the number of this row inside its grid.
		/// </summary>
		public int RowNumber
		{
			get { return rowNumber; }
			// Only the number is stored; the index label and tooltip follow a new value the next
			// time Data is set.
			set { rowNumber = value; }
		}

		/// <summary>
		/// Gets or sets the original number of this row for contexts where it's useful to know it.
		/// </summary>
		public int OriginalNumber
		{
			// The value is discarded.
			set { }
		}

		/// <summary>
		/// Gets if this row is dirty and can't be thrown away without testing first.
		/// </summary>
		public bool Dirty => false;

        /// <summary>
        /// Maps the hit type to its appearance key. The first matching check wins, so a type that
        /// derives from another listed type must come before it. Any type not listed, and a null
        /// Data, throws ArgumentException. A PatchedHit matches the last checks only when its
        /// original hit is a TMHit or a CorpusHit.
        /// </summary>
        public string DataTypeStr()
        {
            if (Data is TMHit)
            {
                return "TM";
            }
            if (Data is EmbeddedFuzzyHit)
            {
                return "TM";
            }
            else if (Data is VeldeViklatableHit)
            {
                return "VeldeViklatable";
            }
            else if (Data is NonTranslatableHit)
            {
                return "NonTranslatable";
            }
            else if (Data is FragmentAssemblerHit)
            {
                return "FragmentAssembler";
            }
            else if (Data is LSCHit)
            {
                return "LSC";
            }
            else if (Data is MachineTranslatableHit)
            {
                return "MachineTranslatable";
            }
            else if (Data is ManualMachineTranslatableHit)
            {
                return "ManualMachineTranslatable";
            }
            else if (Data is EmbeddedMTHit)
            {
                return "LSC";
            }
            else if (Data is TMPluginHit)
            {
                return "TMPlugin";
            }
            else if (Data is TerminologyHit)
            {
                return "Terminology";
            }
            else if (Data is EmbeddedTerminologyHit)
            {
                if ((Data as EmbeddedTerminologyHit).EmbeddedMatch.IsForbidden)
                {
                    return "ForbiddenTerm";
                }
                else
                {
                    return "TB";
                }
            }
            else if (Data is TBHitWithTopics)
            {
                TBHitWithTopics tb = (TBHitWithTopics)Data;
                // A termbase hit counts as forbidden only when a target language is set and the
                // chosen target term is marked forbidden.
                if (tb.TBHit.TargetLanguage != null && tb.TBHit.Entry.Languages[tb.TBHit.TargetLanguage].Terms[tb.TBHit.TargetTermIndex].IsForbidden)
                {
                    return "ForbiddenTerm";
                }
                else
                {
                    return "TB";
                }
            }
            else if (Data is CorpusHit)
            {
                return "Corpus";
            }
            else if (Data is PatchedTMHit)
            {
                return "Patched";
            }
            else if (Data is PatchedCorpusHit)
            {
                return "Patched";
            }
            else if (Data is PatchedHit && (Data as PatchedHit).OriginalTMCorpusHit is TMHit)
            {
                return "Patched";
            }
            else if (Data is PatchedHit && (Data as PatchedHit).OriginalTMCorpusHit is CorpusHit)
            {
                return "Patched";
            }
            else
            {
                throw new ArgumentException("Invalid Hit type");
            }
        }

		/// <summary>
		/// Returns the match rate to display for the given hit, TC_MATCH_RATE for a context match,
		/// or -1 if the hit has no match rate.
		/// </summary>
		/// <param name="data">The hit to examine.</param>
		private int getMatchRate(ITextPairProvider data)
		{
			if (data is TMHit)
			{
				TMHit tmHit = data as TMHit;
				// A hit for the original segment version shows "TC" in place of a percentage.
				if (tmHit.HitForOriginalSegementVersion)
					return TC_MATCH_RATE;
				return tmHit.MatchRate;
			}
			if (data is EmbeddedFuzzyHit)
				return (int)Math.Round((double)(data as EmbeddedFuzzyHit).MatchRate, 0);
			if (data is TMPluginHit)
				return (data as TMPluginHit).MatchRate;
			if (data is CorpusHit)
				return (data as CorpusHit).MatchRate;
			if (data is PatchedTMHit)
				return (data as PatchedHit).MatchRate;
			if (data is PatchedCorpusHit)
				return (data as PatchedHit).MatchRate;
			if (data is MachineTranslatableHit)
			{
				MachineTranslatableHit mtHit = data as MachineTranslatableHit;
				// Confidence is scaled and truncated, so 0.876 shows as 87. A confidence of zero
				// or below counts as having no rate.
				if (mtHit.Confidence > 0d)
					return (int)(mtHit.Confidence * 100d);
				return -1;
			}
			if (data is ManualMachineTranslatableHit)
			{
				ManualMachineTranslatableHit manualMtHit = data as ManualMachineTranslatableHit;
				if (manualMtHit.Confidence > 0d)
					return (int)(manualMtHit.Confidence * 100d);
				return -1;
			}
			return -1;
		}

		/// <summary>
		/// Updates the index and match rate labels according to the current hit and row number.
		/// </summary>
		private void updateIndexLabel()
		{
			// There are three layouts. With no match rate, only the index shows, vertically
			// centered. With a rate and a row in range, the index sits bottom-centered directly
			// above the top-centered rate. With a rate and a row out of range, only the rate
			// shows, centered. A height of 0 marks a hidden label for SetSize and the font
			// handlers.
			int matchRate = getMatchRate(data);
			lblMatchRate.Text = createMatchRateFieldText(matchRate);

			if (matchRate == -1)
			{
				// Rows 0 to 18 are shown as 1 to 19. Later rows get a blank index.
				if (rowNumber >= 0 && rowNumber < 19)
					lblIndex.Text = (rowNumber + 1).ToString();
				else
					lblIndex.Text = " ";
				lblIndex.Height = lblIndex.PreferredHeight;
				lblMatchRate.Height = 0;
				lblIndex.TextAlign = ContentAlignment.MiddleCenter;
			}
			else if (rowNumber >= 0 && rowNumber < 19)
			{
				lblIndex.Text = (rowNumber + 1).ToString();
				lblIndex.Height = lblIndex.PreferredHeight;
				lblIndex.TextAlign = ContentAlignment.BottomCenter;
				lblMatchRate.Height = lblMatchRate.PreferredHeight;
				lblMatchRate.TextAlign = ContentAlignment.TopCenter;
			}
			else
			{
				lblIndex.Text = "";
				lblIndex.Height = 0;
				lblMatchRate.Height = lblMatchRate.PreferredHeight;
				lblMatchRate.TextAlign = ContentAlignment.MiddleCenter;
			}
		}

		/// <summary>
		/// Creates the text of the match rate label.
		/// </summary>
		/// <param name="matchRate">The match rate of the hit.</param>
		private string createMatchRateFieldText(int matchRate)
		{
			// Examples: a patched hit at 85 shows "!85%" and a machine translation at 87 shows
			// "(87%)". For -1 the text is still set, but updateIndexLabel has collapsed the label
			// to zero height.
			if (matchRate == TC_MATCH_RATE)
				return "TC";

			string text = data is PatchedHit ? "!" : "";
			text = text + matchRate.ToString() + "%";
			if (data is ManualMachineTranslatableHit || data is MachineTranslatableHit)
				text = "(" + text + ")";
			return text;
		}

		/// <summary>
		/// Updates the background colors according to whether the row is active.
		/// </summary>
		private void updateBgColor()
		{
			ebSource.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.Background;
			ebTarget.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.Background;
			pbHitType.BackColor = Active ? _ebAppearanceOptions.GetColor(EditBoxColors.ActiveBackground) : SystemColors.Window;
		}

		/// <summary>
		/// Gets or sets the data this row displays.
		/// </summary>
		public ITextPairProvider Data
		{
			get
			{
				return data;
			}
			set
			{
				// data is stored first because DataTypeStr and the update helpers read it. The
				// label heights set last by updateIndexLabel are the ones SetSize then lays out.
				data = value;

				ebSource.AppearanceOptions = TranslationHitsAppearance.GetAppearanceForHit(DataTypeStr());
				EditContent edc = SegmentConverter.Segment2Content(data.GetText1, null);
				ebSource.SetContent(edc, LanguageData.IsRTL(this.lp.Source), false, false, false);

				ebTarget.AppearanceOptions = TranslationHitsAppearance.GetAppearanceForHit(DataTypeStr());
				// Hits without a second text get an empty target box instead of a conversion of
				// null.
				EditContent edc2 = data.GetText2 != null ?
					SegmentConverter.Segment2Content(data.GetText2, null) : new EditContent(string.Empty, null, null, null);
				ebTarget.SetContent(edc2, LanguageData.IsRTL(lp.Target), false, false, false);

				updateHitTypeImage();
				updateToolTips();
				updateBgColor();
				updateIndexLabel();
			}
		}

		/// <summary>
		/// Erases the dirty flag but doesn't update edited data.
		/// </summary>
		public void ClearDirty()
		{
			// nothing
		}

		/// <summary>
		/// Allows the CellGrid to skip using the mouse and focusing the row instead.
		/// </summary>
		/// <param name="xp">X coordinate in the row's space</param>
		/// <param name="yp">Y coordinate in the row's space</param>
		public void SimulateClick(int xp, int yp)
		{
		}

		/// <summary>
		/// Allow rows to consume mouse wheel events. This is useful for rows that encapsulate
		/// child controls. For them to work, the child controls should be excluded from
		/// the ISB scheme of things, but each from each other, and pass on to the parent
		/// MouseMsg type events, and send the parent class the button release event. In
		/// turn, the parent should implement a custom mouse wheel event handler and
		/// try to make use of the events if it wants.
		/// </summary>
		/// <param name="e">Mouse wheel event arguments.</param>
		/// <returns>Return true to disable default row changing, false to allow it.</returns>
		public bool OnMouseWheelEvent(MouseEventArgs e) => false;

		/// <summary>
		/// Measures the vertical size of this row when drawn with the given maximal width and height.
		/// The implementation is allowed to choose freely how tight is the given limit, but the given
		/// maximum height, despite being a hard limit for drawing, is only a hint for measuring.
		/// </summary>
		/// <param name="width">The given maximum drawing width.</param>
		/// <param name="maxHeight">The preferred maximum height for the row.</param>
		/// <returns>The actual height of the row, i.e. how tall should be the cell given the width.</returns>
		public int Measure(int width, int maxHeight)
		{
			// The width left after the index column, the icon and three one-pixel gaps is split
			// between the two texts, with the odd pixel going to the target. For example, width
			// 387 with a 35-pixel index label and a 20-pixel icon leaves 387 - 35 - 20 - 3 = 329,
			// so the source gets 164 and the target 165. _srcWidth and _trgWidth are stored here
			// for SetSize to use.
			maxHeight = Math.Min(MaxRowHeightFromLines(), maxHeight);

			int trgIndicatorWidth = width - lblIndex.Width - pbHitType.Width - SepWidth - SepWidth - SepWidth;
			_srcWidth = trgIndicatorWidth / 2;
			_trgWidth = trgIndicatorWidth - _srcWidth;
			// The row is as tall as the taller of the two texts, at least as tall as the two
			// labels stacked, and at least one minimum line. One pixel is added back for the
			// separator below the row.
			int strtHeight = Math.Max(ebSource.TextHeight(_srcWidth, maxHeight - SepWidth), ebTarget.TextHeight(_trgWidth, maxHeight - SepWidth));
			strtHeight = Math.Max(lblIndex.Height + lblMatchRate.Height, strtHeight);
			// the indicator is always drawn as a rectancle so the start height has to be at least that of a rectangle
			strtHeight = Math.Max(strtHeight, MinRowHeightFromLines() - SepWidth);
			return strtHeight + SepWidth;
		}
		/// <summary>
		/// The gaps of this width let the row's silver background show through as separator lines.
		/// </summary>
		private const int SepWidth = 1;

		/// <summary>
		/// Sets the width of this row, and possibly how of its insides, to the given parameter. This function
		/// might be called multiple times for the same parameters, calculations should be cached where
		/// feasible. It is guaranteed that a SetSize call is followed by a Measure call.
		/// </summary>
		/// <param name="width">The width to set.</param>
		/// <param name="maxHeight">The preferred maximum height for the row.</param>
		public void SetSize(int width, int maxHeight)
		{
			// Visible labels go back to their preferred height, because an earlier call may have
			// stretched them to the row height. Hidden labels stay at zero.
			if (lblMatchRate.Height != 0)
				lblMatchRate.Height = lblMatchRate.PreferredHeight;
			if (lblIndex.Height != 0)
				lblIndex.Height = lblIndex.PreferredHeight;

			maxHeight = Math.Min(MaxRowHeightFromLines(), maxHeight);
			if (width == this.Width && maxHeight == oldMaxHeight)
				return;

			this.Width = width;

			int height = Measure(this.Width, maxHeight);

			ebSource.SetSize(_srcWidth, height - SepWidth);
			ebTarget.SetSize(_trgWidth, height - SepWidth);
			pbHitType.Height = height - SepWidth;

			(ebSource as Control).Location = new Point(0, 0);
			pbHitType.Location = new Point(_srcWidth + SepWidth, 0);

			// A single visible label fills the full row height. When both are visible and the row
			// is taller than the pair, each gets half of the height minus the separator; for
			// example, height 40 gives 19 each.
			if (lblMatchRate.Height == 0)
			{
				lblIndex.Height = height - SepWidth;
			}
			else if (lblIndex.Height == 0)
			{
				lblMatchRate.Height = height - SepWidth;
			}
			else
			{
				if (height > lblIndex.Height + lblMatchRate.Height)
				{
					lblMatchRate.Height = (height - SepWidth) / 2;
					lblIndex.Height = lblMatchRate.Height;
				}
				lblIndex.Location = new Point(pbHitType.Right + SepWidth, 0);
			}

			// The layout is source, gap, icon, gap, index with the match rate directly below it,
			// gap, target.
			lblIndex.Location = new Point(pbHitType.Right + SepWidth, 0);
			lblMatchRate.Location = new Point(lblIndex.Left, lblIndex.Bottom);

			(ebTarget as Control).Location = new Point(lblIndex.Right + SepWidth, 0);

			this.Height = height;
		}

		/// <summary>
		/// Focuses the row (sets keyboard focus to it). The columns is not known in this interface,
		/// so the implementation may keep focus on the same column as it had the last time
		/// it was focused (or set to column 0 if it was never given column focus).
		/// </summary>
		public void FocusItem()
		{
		}

		/// <summary>
		/// Changes whether this row may have focus. Only used in some non-editable
		/// status grids.
		/// </summary>
		public bool FocusSafeVisible
		{
			// Hides or shows the whole row.
			set { this.Visible = value; }
		}

		#endregion

		private int maxRowHeightFromLines = -1;
		private int minRowHeightFromLines = -1;

		private int oldMaxHeight = -1;

		/// <summary>
		/// The row text is limited to between one and two lines.
		/// </summary>
		private int _maxLines = 2;

		// Must be at least 1, cannot be more than _maxLines
		private int _minLines = 1;

		RentaZo.Common.LanguagePair lp;

		/// <summary>
		/// The source text edit bpx.
		/// </summary>
		IEditBox ebSource;
		
		/// <summary>
		/// The target text edit box.
		/// </summary>
		IEditBox ebTarget;

		private readonly Color lblMatchRateForecolor = Color.FromArgb(236, 236, 243);

		/// <summary>
		/// Creates a row for hits of the given language pair.
		/// </summary>
		/// <param name="lp">The language pair of the hits.</param>
		public TranslationHitRow(RentaZo.Common.LanguagePair lp)
		{
			// The row paints itself double-buffered.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_SBH = new SBH(this);
			InitializeComponent();
			// The edit boxes must exist before the lines below wire them up and give them graphics
			// providers.
			initializeEditBoxes(lp);

			ebSource.ReadOnly = true;
			ebSource.DoubleClickEnabled = false;
			ebSource.ItemSizeChanged += OnItemSizeChanged;
			SBH.AddControlToSB(ebSource);
			ebSource.GridNavigationKey += eb_GridNavigationKey;
			ebSource.SelectionChanged += eb_SelectionChanged;
			// Every part of the row, including the labels and icon below, reports a double click
			// through ctrl_DoubleClick, so a double click anywhere chooses the hit.
			ebSource.MouseDoubleClick += ctrl_DoubleClick;
			ebSource.Truncated = true;

			ebTarget.ReadOnly = true;
			ebTarget.DoubleClickEnabled = false;
			ebTarget.ItemSizeChanged += OnItemSizeChanged;
			SBH.AddControlToSB(ebTarget);
			ebTarget.GridNavigationKey += eb_GridNavigationKey;
			ebTarget.SelectionChanged += eb_SelectionChanged;
			ebTarget.MouseDoubleClick += ctrl_DoubleClick;
			ebTarget.Truncated = true;

			SBH.AddControlToSB(lblIndex);
			SBH.AddControlToSB(lblMatchRate);
			lblIndex.MouseDoubleClick += ctrl_DoubleClick;
			lblIndex.FontChanged += lblIndex_FontChanged;
			lblMatchRate.MouseDoubleClick += ctrl_DoubleClick;
			lblMatchRate.FontChanged += lblMatchRate_FontChanged;
			SBH.AddControlToSB(pbHitType);
			pbHitType.MouseDoubleClick += ctrl_DoubleClick;

			SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.TranslationResults);
			TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.TranslationResults);
			// lp is assigned only here, at the end. Nothing earlier in the constructor may call
			// Measure, SetSize, MinimumHeight or the Data setter, since they read lp.
			this.lp = lp;
		}

		private void SetLabelForecolors()
		{
			// Light mode uses dark label text; the other schemes use white for the index and a
			// pale gray for the rate.
			if (UIColorSchemeManager.UIColorScheme == RentaZo.Controls.Application.UserSettings.UIColorScheme.Default)
			{
				lblIndex.ForeColor = Color.FromArgb(35, 35, 35);
				lblMatchRate.ForeColor = Color.FromArgb(35, 35, 35);
			}
			else
			{
				lblIndex.ForeColor = Color.White;
				lblMatchRate.ForeColor = lblMatchRateForecolor;
			}
		}

		/// <summary>
		/// Adjusts the height of the index label and the font of the match rate label to the new font.
		/// </summary>
		private void lblIndex_FontChanged(object sender, EventArgs e)
		{
			if (lblIndex.Height != 0)		// May not be calculated yet.
				lblIndex.Height = lblIndex.PreferredHeight;

			// refresh the font size used by lblMatchRate
			lblMatchRate.Font = new Font(lblIndex.Font.FontFamily, lblIndex.Font.SizeInPoints - 1f, lblIndex.Font.Style);
		}

		/// <summary>
		/// Adjusts the height of the match rate label to the new font.
		/// </summary>
		private void lblMatchRate_FontChanged(object sender, EventArgs e)
		{
			if (lblMatchRate.Height != 0)		// May not be calculated yet.
				lblMatchRate.Height = lblMatchRate.PreferredHeight;
		}

		/// <summary>
		/// Instantiates the two plain text edit boxes and initializes all the properties involved.
		/// </summary>
		/// <param name="lp">The language pair to create the edit boxes for.</param>
		private void initializeEditBoxes(RentaZo.Common.LanguagePair lp)
		{
			ebSource = EditBoxFactory.Create(lp.Source, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			ebTarget = EditBoxFactory.Create(lp.Target, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			Control ctrl1 = ebSource as Control;
			Control ctrl2 = ebTarget as Control;

			// These borders also enter the row height computed in MaxRowHeightFromLines and
			// MinRowHeightFromLines.
			ebSource.MaxHeight = 60;
			ebSource.XBorder = 1;
			ebSource.YBorder = 1;

			ctrl1.AllowDrop = true;
			ctrl1.AutoSize = true;
			ctrl1.BackColor = SystemColors.Window;
			ctrl1.ForeColor = SystemColors.WindowText;
			ctrl1.Location = new Point(0, 0);
			ctrl1.Margin = new Padding(0);
			ctrl1.Name = "ebSource";
			ctrl1.Size = new Size(175, 19);
			ctrl1.TabIndex = 5; 

			ebTarget.MaxHeight = 60;
			ebTarget.XBorder = 1;
			ebTarget.YBorder = 1;

			ctrl2.AllowDrop = true;
			ctrl2.AutoSize = true;
			ctrl2.BackColor = SystemColors.Window;
			ctrl2.Location = new Point(212, 0);
			ctrl2.Margin = new Padding(0);
			ctrl2.Name = "ebTarget";
			ctrl2.Size = new Size(175, 19);
			ctrl2.TabIndex = 6;

			this.Controls.Add(ctrl2);
			this.Controls.Add(ctrl1);
		}

		/// <summary>
		/// Forwards the size change of an edit box to the row's listeners.
		/// </summary>
		public void OnItemSizeChanged()
		{
			// With no listener the size change is dropped.
			if (ItemSizeChanged != null)
				ItemSizeChanged();
		}

		private void eb_SelectionChanged()
		{
		}

		private bool eb_GridNavigationKey(KeyEventArgs e, bool test)
		{
			return false;
		}

		/// <summary>
		/// Sets the graphics provider of the source edit box.
		/// </summary>
		public IGraphicsProvider SrcGraphicsProvider
		{
			set { ebSource.GraphicsProvider = value; }
		}

		/// <summary>
		/// Sets the graphics provider of the target edit box.
		/// </summary>
		public IGraphicsProvider TrgGraphicsProvider
		{
			set { ebTarget.GraphicsProvider = value; }
		}

		/// <summary>
		/// Returns the height of the row when showing the maximum number of lines.
		/// </summary>
		private int MaxRowHeightFromLines()
		{
			if (maxRowHeightFromLines != -1)
				return maxRowHeightFromLines;

			int lines = _maxLines;
			// Source and target fonts are measured separately and the taller wins. The height is
			// lines times font height, plus top and bottom border, plus one; for example, 2 lines
			// at 13 pixels with border 1 gives 29.
			int srcHeight = lines * TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.TranslationResults).BasicFontHeight
				+ 2 * Math.Max(ebSource.YBorder, ebTarget.YBorder) + 1;
			int trgHeight = lines * TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.TranslationResults).BasicFontHeight
				+ 2 * Math.Max(ebTarget.YBorder, ebTarget.YBorder) + 1;
			return Math.Max(srcHeight, trgHeight);
		}

		/// <summary>
		/// Returns the height of the row when showing the minimum number of lines.
		/// </summary>
		private int MinRowHeightFromLines()
		{
			if (minRowHeightFromLines != -1)
				return minRowHeightFromLines;

			int lines = _minLines;
			// With one line at 13 pixels and border 1 this gives 16.
			int srcHeight = lines * TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.TranslationResults).BasicFontHeight
				+ 2 * Math.Max(ebSource.YBorder, ebTarget.YBorder) + 1;
			int trgHeight = lines * TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.TranslationResults).BasicFontHeight
				+ 2 * Math.Max(ebTarget.YBorder, ebTarget.YBorder) + 1;
			return Math.Max(srcHeight, trgHeight);
		}

		/// <summary>
		/// Sets the appearance of the edit boxes and colors the index labels accordingly.
		/// For termbase hits the label color is shaded by the rank of the hit.
		/// </summary>
		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				// This reads data, so it must be set after Data for the termbase shading and
				// terminology color to apply. The Data setter gives the edit boxes a per-hit-type
				// appearance; whichever of the two setters runs last decides the edit box
				// appearance.
				_ebAppearanceOptions = value;
				Color labelColor = value.GetColor(EditBoxColors.LabelBackground);
				if (data is TBHitWithTopics)
				{
					Color activeColor = value.GetColor(EditBoxColors.ActiveBackground);
					int steps = 5;
					// Termbase rank blends the label color toward the active color in fifths.
					// TBHit.Rank 1 keeps the label color, and ranks of 5 or more are capped at
					// four fifths active. For example, with label R 200, active R 100 and
					// TBHit.Rank 3: (3*200 + 2*100) / 5 = 160.
					int rank = (data as TBHitWithTopics).TBHit.Rank - 1;
					if (rank > 4)
						rank = 4;
					labelColor = Color.FromArgb(255,
						((steps - rank) * labelColor.R + rank * activeColor.R) / steps,
						((steps - rank) * labelColor.G + rank * activeColor.G) / steps,
						((steps - rank) * labelColor.B + rank * activeColor.B) / steps);
				}
				else if (data is TerminologyHit && (data as TerminologyHit).Color != Color.Empty)
				{
					labelColor = (data as TerminologyHit).Color;
				}
				lblIndex.BackColor = labelColor;
				lblMatchRate.BackColor = labelColor;
				SetLabelForecolors();
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Not used; kept for derived rows.
		/// </summary>
		protected bool blockLayout;

		/// <summary>
		/// True if this row is activated, false if not. Not to be confused with Focus and Select.
		/// </summary>
		private bool active = false;

		/// <summary>
		/// The number of this row inside its grid.
		/// </summary>
		private int rowNumber = 0;

		/// <summary>
		/// Updates our set of tooltips so that either the L3 or the LSC tooltip will appear depending on the type
		/// of the underlying hit.
		/// </summary>
		private void updateToolTips()
		{
			// Unlike an LSC hit, an LSubC hit is more similar to terminology one, it does not have a target content,
			// but uses the default tooltip.
			string helpText;
			LSCHit hit = Data as LSCHit;
			// An LSC hit with an empty target gets the other tooltip text.
			if (hit != null && String.IsNullOrEmpty(hit.Target))
				helpText = RentaZoResourceManager.Instance.GetString("TranslationHitRow.TooltipC");
			else
				helpText = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip");

            // Rows 0 to 19 get the shortcut of commands InsertHit1 to InsertHit20 appended; row 0
            // uses "InsertHit1".
            if (RowNumber >= 0 && RowNumber <= 19)
            {
                string command = string.Format("InsertHit{0}", RowNumber + 1);
                helpText = ApplicationFramework.CommandManager.Instance.CommandShortcutManager.AppendShortcutKeyToTooltip(helpText, command);

            }
			// The tooltip goes on every part so it shows wherever the mouse is on the row.
			toolTip.SetToolTip(pbHitType, helpText);
			toolTip.SetToolTip(lblIndex, helpText);
            toolTip.SetToolTip(lblMatchRate, helpText);
			toolTip.SetToolTip(ebSource as Control, helpText);
			toolTip.SetToolTip(ebTarget as Control, helpText);
		}

		/// <summary>
		/// Updates the picture box of the hit deading to a minitriangle showing the type of hit - either TM or corpus.
		/// TB type icons are handled differently because they depend on runtime information which is not known to us.
		/// </summary>
		private void updateHitTypeImage()
		{
			// Image keys must match the names given with SetKeyName in InitializeComponent. Hit
			// types not listed here get no icon.
			if (Data is TMHit || Data is PatchedTMHit)
			{
				pbHitType.Image = (Image)ilHitTypes.Images["tm"];
			}
            else if (Data is TMPluginHit)
            {
                pbHitType.Image = (Image)ilHitTypes.Images["tm_plugin"];
            }
			else if (Data is CorpusHit)
			{
				CorpusHit corpusHit = Data as CorpusHit;
				switch (corpusHit.CorpusRow.HitSource)
				{
					case CorpusHitSources.AlignmentAuto:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_align_auto"];
						break;
					case CorpusHitSources.AlignmentManual:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_align_manual"];
						break;
					case CorpusHitSources.AlignmentCross:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_align_cross"];
						break;
					case CorpusHitSources.MonoLing:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_monoling"];
						break;
					default:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_biling"];
						break;
				}
			}
			else if (Data is PatchedCorpusHit)
			{
				PatchedCorpusHit patchedCorpusHit = Data as PatchedCorpusHit;
				// A patched corpus hit takes its icon from the corpus source of the hit it was
				// patched from.
				switch (patchedCorpusHit.OriginalCorpusHit.CorpusRow.HitSource)
				{
					case CorpusHitSources.AlignmentAuto:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_align_auto"];
						break;
					case CorpusHitSources.AlignmentManual:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_align_manual"];
						break;
					case CorpusHitSources.AlignmentCross:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_align_cross"];
						break;
					case CorpusHitSources.MonoLing:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_monoling"];
						break;
					default:
						pbHitType.Image = (Image)ilHitTypes.Images["corpus_biling"];
						break;
				}
			}
			else if (Data is TerminologyHit)
			{
				TerminologyHit hit = Data as TerminologyHit;
				if (hit.PluginID == "TaasClient")
				{
					pbHitType.Image = (Image)ilHitTypes.Images["tb_taas"];
				}
				else
				{
					pbHitType.Image = (Image)ilHitTypes.Images["tb_etb"];
				}
			}
			else if (Data is TBHitWithTopics)
			{
				TBHitWithTopics hit = Data as TBHitWithTopics;
				// A termbase whose global description is this marker gets its own icon.
				if (((GlobalInfo)hit.TBHit.ProjectInfo.GlobalInfo).Description == "##TEX##")
				{
					pbHitType.Image = (Image)ilHitTypes.Images["tb_tex"];
				}
				else
				{
					pbHitType.Image = (Image)ilHitTypes.Images["tb_tb"];
				}
			}
			else
			{
				pbHitType.Image = null;
				return;
			}
		}

		// Unused
		private void dummy()
		{
			FlushEditedData(null);
			KeyPressed(null, null);
			DragDropH(null, null, false);
			DragOverH(null, null, false);
		}

		/// <summary>
		/// Handler for a user double click. Unlike in TermHitRow, we want all kinds of rows to become chosen on
		/// double clck, because cherry picking should be available from things like the hit list of the LSC tasks.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void ctrl_DoubleClick(object sender, MouseEventArgs e)
		{
			// Chosen is a public delegate field and is null when nothing subscribed. It is called
			// with null arguments.
			if (Chosen != null)
			{
				Chosen(this, null);
			}
		}

		/// <summary>
		/// The hit this row displays.
		/// </summary>
		private ITextPairProvider data;

		/// <summary>
		/// Maximum width of the source cell.
		/// </summary>
		private int _srcWidth = 0;

		/// <summary>
		/// Maximum width of the target cell.
		/// </summary>
		private int _trgWidth = 0;

		/// <summary>
		/// Fires when a user selects an item from the list. 
		/// </summary>
		public ChosenEventHandler Chosen;

        private SBH _SBH;
        
        /// <summary>
        /// This is the value getMatchRate returns for a context match, shown as "TC". Any hit whose
        /// own rate equals it would show "TC" too.
        /// </summary>
        private const int TC_MATCH_RATE = 200;
        private IAppearanceOptions _ebAppearanceOptions;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranslationHitRow));
			this.lblIndex = new TranslationHitRow.EnabledStyleLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pbHitType = new DPIAwarePictureBox();
			this.ilHitTypes = new System.Windows.Forms.ImageList(this.components);
			this.lblMatchRate = new TranslationHitRow.EnabledStyleLabel();
			((System.ComponentModel.ISupportInitialize)(this.pbHitType)).BeginInit();
			this.SuspendLayout();
			// 
			// lblIndex
			// 
			this.lblIndex.BackColor = System.Drawing.Color.PaleTurquoise;
			this.lblIndex.ForeColor = System.Drawing.Color.White;
			this.lblIndex.Location = new System.Drawing.Point(178, 0);
			this.lblIndex.Name = "lblIndex";
			this.lblIndex.Size = new System.Drawing.Size(35, 10);
			this.lblIndex.TabIndex = 2;
			this.lblIndex.Text = "-";
			this.lblIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pbHitType
			// 
			this.pbHitType.BackColor = System.Drawing.SystemColors.Window;
			this.pbHitType.CenterImage = true;
			this.pbHitType.CustomImageHandling = true;
			this.pbHitType.Location = new System.Drawing.Point(156, 0);
			this.pbHitType.Name = "pbHitType";
			this.pbHitType.Size = new System.Drawing.Size(20, 19);
			this.pbHitType.TabIndex = 3;
			this.pbHitType.TabStop = false;
			// 
			// ilHitTypes
			// 
			this.ilHitTypes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilHitTypes.ImageStream")));
			this.ilHitTypes.TransparentColor = System.Drawing.Color.Transparent;
			this.ilHitTypes.Images.SetKeyName(0, "corpus_align_auto");
			this.ilHitTypes.Images.SetKeyName(1, "corpus_align_manual");
			this.ilHitTypes.Images.SetKeyName(2, "corpus_align_cross");
			this.ilHitTypes.Images.SetKeyName(3, "corpus_biling");
			this.ilHitTypes.Images.SetKeyName(4, "corpus_monoling");
			this.ilHitTypes.Images.SetKeyName(5, "tm");
			this.ilHitTypes.Images.SetKeyName(6, "tb_etb");
			this.ilHitTypes.Images.SetKeyName(7, "tb_tb");
			this.ilHitTypes.Images.SetKeyName(8, "tb_tex");
			this.ilHitTypes.Images.SetKeyName(9, "tm_plugin");
			this.ilHitTypes.Images.SetKeyName(10, "tb_taas");
			// 
			// lblMatchRate
			// 
			this.lblMatchRate.BackColor = System.Drawing.Color.PaleTurquoise;
			this.lblMatchRate.ForeColor = System.Drawing.Color.FromArgb(236, 236, 243);
			this.lblMatchRate.Location = new System.Drawing.Point(178, 9);
			this.lblMatchRate.Name = "lblMatchRate";
			this.lblMatchRate.Size = new System.Drawing.Size(35, 10);
			this.lblMatchRate.TabIndex = 4;
			this.lblMatchRate.Text = "-";
			this.lblMatchRate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// TranslationHitRow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.lblMatchRate);
			this.Controls.Add(this.pbHitType);
			this.Controls.Add(this.lblIndex);
			this.Name = "TranslationHitRow";
			this.Size = new System.Drawing.Size(387, 19);
			((System.ComponentModel.ISupportInitialize)(this.pbHitType)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Component designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private EnabledStyleLabel lblIndex;
		private System.Windows.Forms.ToolTip toolTip;
		private DPIAwarePictureBox pbHitType;
		private System.Windows.Forms.ImageList ilHitTypes;
		private EnabledStyleLabel lblMatchRate;
	}
}
