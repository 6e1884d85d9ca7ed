/*
 * Displays one translation hit as a read-only row: the hit's first text in a source edit box on
 * the left, its second text in a target edit box on the right, and a hit-type icon and an index
 * label between them. Assigning Data converts both texts into edit content, picks per-hit
 * appearance from DataTypeStr, then refreshes the icon, tooltips and background. The owner sizes
 * the row through SetSize, which calls Measure to split the width and clamp the height between one
 * and two lines of text. A double-click on any of the four child controls raises Chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using Uniscribe;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using MouseSB;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Termbase.Common;


namespace RentaZo.Translation.Legacy
{
    // ITEMKIND=TRANSLMGRVIEW.HITROW_EDITBOX
    [RentaZoLocalized()]
    public partial class TranslationHitRow : UserControl, IRow<ITextPairProvider>, ISB
    {
        #region Class data
        private const int SepWidth = 1;
        private IContainer components;
        private Label lblIndex;
        private ToolTip toolTip;
        private PictureBox pbHitType;
        private ImageList ilHitTypes;

        /// <summary>
        /// Backing value for Active; only a real change triggers a background recolor.
        /// </summary>
        private bool active;
        private int rowNumber;

        /// <summary>
        /// Column widths are computed by Measure and read by SetSize, so SetSize must run Measure
        /// before it places the edit boxes.
        /// </summary>
        private int _srcWidth;
        private int _trgWidth;
        /// <summary>
        /// Assigned last in the constructor; RowHeightFromLines and the Data setter read it for
        /// font lookup and right-to-left checks.
        /// </summary>
        private LanguagePair lp;
        private IEditBox ebSource;
        private IEditBox ebTarget;
        /// <summary>
        /// Kept only so updateBgColor can resolve the active background into a concrete color for
        /// the picture box.
        /// </summary>
        private IAppearanceOptions _ebAppearanceOptions;

    	/// <summary>
    	/// Backing delegates for the IRow events below; add and remove go through synchronized
    	/// accessors.
    	/// </summary>
    	private IRowFlushEditedDataHandler flushEditedData;
    	private IRowForceSaveDataHandler forceSaveData;
    	private IRowItemSizeChangedHandler itemSizeChanged;
    	private IRowKeyPressedHandler keyPressed;
        protected bool blockLayout;
        #endregion
        // ---
        #region IRow events
        public event IRowFlushEditedDataHandler FlushEditedData
        {
            // On an instance accessor, MethodImplOptions.Synchronized locks on the instance, so
            // concurrent subscribe and unsubscribe calls are serialized.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                flushEditedData += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                flushEditedData -= value;
            }
        }
        public event IRowForceSaveDataHandler ForceSaveData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                forceSaveData += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                forceSaveData -= value;
            }
        }
        public event IRowItemSizeChangedHandler ItemSizeChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                itemSizeChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                itemSizeChanged -= value;
            }
        }
        public event IRowKeyPressedHandler KeyPressed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                keyPressed += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                keyPressed -= value;
            }
        }
        #endregion Irow events
        #region SB
        /// <summary>
        /// Created in the constructor with this row as owner; each child control is registered with
        /// it through AddControlToSB.
        /// </summary>
        SBH _SBH;
        public SBH SBH { get { return _SBH; } }

        DragDropHandler _DragDrop;
        public event DragDropHandler DragDropH
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _DragDrop += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _DragDrop -= value; }
        }

        DragOverHandler _DragOver;
        public event DragOverHandler DragOverH
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _DragOver += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _DragOver -= value; }
        }

        #endregion SB
        #region Constructor & Init
        /// <summary>
        /// Row height is bounded by these line counts: Measure and SetSize cap it at the two-line
        /// height, MinimumHeight and Measure floor it at the one-line height.
        /// </summary>
        private int _maxLines = 2;
        private int _minLines = 1;
        public TranslationHitRow(LanguagePair lp)
        {
            // User painting, painting only in WM_PAINT and optimized double buffering together
            // reduce flicker when the row redraws.
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint
                | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
                | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            // Must exist before the AddControlToSB calls below.
            _SBH = new SBH(this);

            // Creates lblIndex and pbHitType, which the constructor later registers and wires, so
            // it has to run first.
            InitializeComponent();


            // Create the edit boxes.
            initializeEditBoxes(lp);
            // Both boxes are wired the same way: read-only, size changes forwarded through
            // OnItemSizeChanged, and double-clicks routed to ctrl_DoubleClick.
            ebSource.ReadOnly = true;
            ebSource.DoubleClickEnabled = false;
            ebSource.ItemSizeChanged += new RentaZo.Controls.EditBox.ItemSizeChangedHandler(OnItemSizeChanged);
            SBH.AddControlToSB(ebSource);
            ebSource.GridNavigationKey += new GridNavigationKeyHandler(eb_GridNavigationKey);
            ebSource.SelectionChanged += new SelectionChangedHandler(eb_SelectionChanged);
            ebSource.MouseDoubleClick += new MouseDoubleClickHandler(ctrl_DoubleClick);
            ebSource.Truncated = true;
            
            ebTarget.ReadOnly = true;
            ebTarget.DoubleClickEnabled = false;
            ebTarget.ItemSizeChanged += new RentaZo.Controls.EditBox.ItemSizeChangedHandler(OnItemSizeChanged);
            SBH.AddControlToSB(ebTarget);
            ebTarget.GridNavigationKey += new GridNavigationKeyHandler(eb_GridNavigationKey);
            ebTarget.SelectionChanged += new SelectionChangedHandler(eb_SelectionChanged);
            ebTarget.MouseDoubleClick += new MouseDoubleClickHandler(ctrl_DoubleClick);
            ebTarget.Truncated = true;

            SBH.AddControlToSB(lblIndex);
            lblIndex.MouseDoubleClick += new MouseEventHandler(ctrl_DoubleClick);

            SBH.AddControlToSB(pbHitType);
            pbHitType.MouseDoubleClick += new MouseEventHandler(ctrl_DoubleClick);
            // The source provider is keyed (source, target) and the target provider (target,
            // source); the setters pass them straight into the edit boxes, which exist by this
            // point.
            SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.TranslationResults);
            TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.TranslationResults);
            this.lp = lp;
        }

        private void initializeEditBoxes(LanguagePair lp)
        {
            ebSource = EditBoxFactory.Create(lp.Source, RentaZo.IMEStateHelper.GetCurrentIMEContext);
            ebTarget = EditBoxFactory.Create(lp.Target, RentaZo.IMEStateHelper.GetCurrentIMEContext);

            // These initial positions and sizes hold only until SetSize lays the row out again.
            Control srcCtrl = ebSource as Control;
            Control trgCtrl = ebTarget as Control;
            ebSource.MaxHeight = 60;
            ebSource.XBorder = 1;
            ebSource.YBorder = 1;
            srcCtrl.AllowDrop = true;
            srcCtrl.AutoSize = true;
            srcCtrl.BackColor = System.Drawing.SystemColors.Window;
            srcCtrl.ForeColor = System.Drawing.SystemColors.WindowText;
            srcCtrl.ImeMode = System.Windows.Forms.ImeMode.On;
            srcCtrl.Location = new System.Drawing.Point(0, 0);
            srcCtrl.Margin = new System.Windows.Forms.Padding(0);
            srcCtrl.Name = "ebSource";
            srcCtrl.Size = new System.Drawing.Size(175, 19);
            srcCtrl.TabIndex = 5;

            ebTarget.MaxHeight = 60;
            ebTarget.XBorder = 1;
            ebTarget.YBorder = 1;
            trgCtrl.AllowDrop = true;
            trgCtrl.AutoSize = true;
            trgCtrl.BackColor = System.Drawing.SystemColors.Window;
            trgCtrl.ImeMode = System.Windows.Forms.ImeMode.On;
            trgCtrl.Location = new System.Drawing.Point(212, 0);
            trgCtrl.Margin = new System.Windows.Forms.Padding(0);
            trgCtrl.Name = "ebTarget";
            trgCtrl.Size = new System.Drawing.Size(175, 19);
            trgCtrl.TabIndex = 6;

            // Added after InitializeComponent has already added the icon and the label, so all
            // four controls are children of the row.
            Controls.Add(ebTarget as Control);
            Controls.Add(ebSource as Control);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager r = new ComponentResourceManager(typeof(TranslationHitRow));
        	this.lblIndex = new System.Windows.Forms.Label();
        	this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        	this.pbHitType = new System.Windows.Forms.PictureBox();
        	this.ilHitTypes = new System.Windows.Forms.ImageList(this.components);
        	((System.ComponentModel.ISupportInitialize)(this.pbHitType)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// lblIndex
        	// 
        	this.lblIndex.BackColor = System.Drawing.Color.PaleTurquoise;
        	this.lblIndex.ForeColor = System.Drawing.Color.White;
        	this.lblIndex.Location = new System.Drawing.Point(178, 0);
        	this.lblIndex.Name = "lblIndex";
        	this.lblIndex.Size = new System.Drawing.Size(31, 19);
        	this.lblIndex.TabIndex = 2;
        	this.lblIndex.Text = "-";
        	this.lblIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	// 
        	// pbHitType
        	// 
        	this.pbHitType.BackColor = System.Drawing.SystemColors.Window;
        	this.pbHitType.Location = new System.Drawing.Point(156, 0);
        	this.pbHitType.Name = "pbHitType";
        	this.pbHitType.Size = new System.Drawing.Size(20, 19);
        	this.pbHitType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        	this.pbHitType.TabIndex = 3;
        	this.pbHitType.TabStop = false;
        	// 
        	// ilHitTypes
        	// 
        	this.ilHitTypes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(r.GetObject("ilHitTypes.ImageStream")));
        	this.ilHitTypes.TransparentColor = System.Drawing.Color.Transparent;
        	this.ilHitTypes.Images.SetKeyName(0, "corpus_align_auto");
        	this.ilHitTypes.Images.SetKeyName(1, "corpus_align_manual");
        	this.ilHitTypes.Images.SetKeyName(2, "corpus_biling");
        	this.ilHitTypes.Images.SetKeyName(3, "corpus_monoling");
        	this.ilHitTypes.Images.SetKeyName(4, "tm");
        	// 
        	// TranslationHitRow
        	// 
        	this.BackColor = System.Drawing.Color.Silver;
        	this.Controls.Add(this.pbHitType);
        	this.Controls.Add(this.lblIndex);
        	this.Name = "TranslationHitRow";
        	this.Size = new System.Drawing.Size(387, 19);
        	((System.ComponentModel.ISupportInitialize)(this.pbHitType)).EndInit();
        	this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Forwards an edit box size change to ItemSizeChanged subscribers; does nothing when there
        /// are none.
        /// </summary>
        public void OnItemSizeChanged()
        {
            if (itemSizeChanged != null)
                itemSizeChanged();
        }

        /// <summary>
        /// Returns true for every message, whatever the arguments.
        /// </summary>
        public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
        {
            return true;
        }

        #region EB stuff
        public IGraphicsProvider SrcGraphicsProvider
        {
            set { ebSource.GraphicsProvider = value; }
        }

        public IGraphicsProvider TrgGraphicsProvider
        {
            set { ebTarget.GraphicsProvider = value; }
        }

        /// <summary>
        /// Computes, for each language order, lines times the display font height plus twice a
        /// vertical border plus 1, and keeps the larger; e.g. font height 15, border 1, two lines
        /// gives 2*15+2+1 = 33.
        /// </summary>
        private int RowHeightFromLines(int lines)
        {
            int h1 = lines * TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.TranslationResults).GetDisplayFont(0, false, false).Height
                + 2 * Math.Max(ebSource.YBorder, ebTarget.YBorder) + 1;
            int h2 = lines * TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.TranslationResults).GetDisplayFont(0, false, false).Height
                + 2 * Math.Max(ebTarget.YBorder, ebTarget.YBorder) + 1;
            return Math.Max(h1, h2);
        }

        /// <summary>
        /// Stores the options for updateBgColor and colors the index label; the Data setter later
        /// replaces the edit boxes' options with per-hit appearance.
        /// </summary>
        public IAppearanceOptions AppearanceOptions
        {
            set
            {
                _ebAppearanceOptions = value;
                lblIndex.BackColor = value.GetColor(EditBoxColors.LabelBackground);
              
                ebSource.AppearanceOptions = value;
                ebTarget.AppearanceOptions = value;
            }
        }

        private void eb_SelectionChanged()
        {

        }

        private bool eb_GridNavigationKey(KeyEventArgs e, bool test)
        { return false;
        }
        #endregion

        // rowheight
        public int MinimumHeight { get { return RowHeightFromLines(_minLines); } }

        /// <summary>
        /// Setting the same value again does no repaint work.
        /// </summary>
        public bool Active { get { return active; } set { if (active != value) { active = value; updateBgColor(); } } }
        /// <summary>
        /// Accepted and ignored, as are DisplayNumber, ClearDirty, SimulateClick, Couple, DeCouple
        /// and FocusItem below.
        /// </summary>
        public int RowCount { set { } }
        public int RowNumber
        {
            get { return rowNumber; }
            set {
                rowNumber = value;
                // Shows a 1-based number only for rows 0 to 18 (row 4 shows "5"); other rows show
                // a blank. Tooltips are not refreshed here, so RowNumber should be set before
                // Data.
                lblIndex.Text = (rowNumber >= 0 && rowNumber < 19)?(rowNumber+1).ToString():" ";
            }
        }
        public int DisplayNumber { set{} }
        public bool Dirty { get { return false; } }
        
        /// <summary>
        /// Tests the hit's runtime type in the order shown and returns the first match; null or an
        /// unlisted type throws ArgumentException, which the Data setter passes on.
        /// </summary>
        public string DataTypeStr()
        {
            if ((object)data is TMHit)
                return "TM";
            if ((object)data is VeldeViklatableHit)
                return "VeldeViklatable";
			if ((object)data is NonTranslatableHit)
                return "NonTranslatable";
			if ((object)data is FragmentAssemblerHit)
                return "FragmentAssembler";
			if ((object)data is LSCHit)
                return "LSC";
			if ((object)data is MachineTranslatableHit)
                return "MachineTranslatable";
            if ((object)data is TerminologyHit)
                return "Terminology";
            if ((object)data is TBHitEx)
            {
                TBHitEx thit = (TBHitEx)data;
                // Marks the hit as forbidden only when a target language is set and the entry's
                // term at TargetTermIndex in that language is flagged forbidden.
                if (thit.TargetLanguage != null && thit.Entry.Languages[thit.TargetLanguage].Terms[thit.TargetTermIndex].IsForbidden)
                    return "ForbiddenTerm";
                else
                    return "TB";
            }
            if ((object)data is CorpusHit)
                return "Corpus";
            throw new ArgumentException("Invalid Hit type");
        }
        /// <summary>
        /// Edit boxes take the color key, while the picture box needs a resolved color from the
        /// stored options; an inactive icon uses the system window color.
        /// </summary>
        private void updateBgColor()
        {
            ebSource.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.Background;
            ebTarget.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.Background;
            pbHitType.BackColor = Active ? _ebAppearanceOptions.GetColor(EditBoxColors.ActiveBackground) : System.Drawing.SystemColors.Window;
        }

        private ITextPairProvider data;
        public ITextPairProvider Data
        {
            get { return data; }
            // Order matters: appearance is set before content, and the icon, tooltips and
            // background refresh last so they see the new hit.
            set {
                data = value;

                ebSource.AppearanceOptions = TranslationHitsAppearance.GetAppearanceForHit(DataTypeStr());
                EditContent srcContent = SegmentConverter.Segment2Content(data.GetText1);
                ebSource.SetContent(srcContent, RentaZo.Languages.LanguageData.IsRTL(lp.Source));

                ebTarget.AppearanceOptions = TranslationHitsAppearance.GetAppearanceForHit(DataTypeStr());
                // A hit without a second text shows an empty target box instead of failing
                // conversion.
                EditContent trgContent = data.GetText2 != null 
                    ? SegmentConverter.Segment2Content(data.GetText2) : new EditContent(string.Empty, null, null);
                ebTarget.SetContent(trgContent, RentaZo.Languages.LanguageData.IsRTL(lp.Target));

                updateHitTypeImage();
                updateToolTips();
                updateBgColor();
            }
        }

        public void ClearDirty()
        {
        }

        public void SimulateClick(int xp, int yp)
        {
        }
        public bool OnMouseWheelEvent(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Splits the width left after the label, the icon and three 1-pixel gaps between the two
        /// boxes; width 400 gives 400-31-20-3 = 346, so 173 each, and an odd remainder goes to the
        /// target. Height is the taller box's text height within maxHeight-1, floored at one line,
        /// plus a 1-pixel bottom separator.
        /// </summary>
        public int Measure(int width, int maxHeight)
        {
            // Caps the requested height at two lines of text.
            maxHeight = Math.Min(RowHeightFromLines(_maxLines), maxHeight);
            int maxWidth = width - lblIndex.Width - pbHitType.Width - 3;
            _srcWidth = maxWidth/2;
            _trgWidth = maxWidth - _srcWidth;
            int h1 = Math.Max(ebSource.TextHeight(_srcWidth, maxHeight - 1), ebTarget.TextHeight(_trgWidth, maxHeight - 1));
            h1 = Math.Max(h1, RowHeightFromLines(_minLines) - 1);
            return h1 + 1;
        }

        private void dummy()
        {
            flushEditedData(null);
            forceSaveData();
            keyPressed(null, null);
            _DragDrop(null, null, false);
            _DragOver(null, null, false);
        }

        /// <summary>
        /// Sets Width before measuring so Measure fills the column widths, then places source,
        /// icon, label and target left to right with 1-pixel gaps; with width 400 the icon lands at
        /// x 174, the label at 195 and the target at 227.
        /// </summary>
        public void SetSize(int width, int maxHeight)
        {
            maxHeight = Math.Min(RowHeightFromLines(_maxLines), maxHeight);

        	this.Width = width;
        	int h = Measure(this.Width, maxHeight);
        	ebSource.SetSize(_srcWidth, h - 1);
            ebTarget.SetSize(_trgWidth, h - 1);

            // Children get h-1 so the last pixel row shows the row's silver background as a
            // separator line.
            pbHitType.Height = h-1;
            lblIndex.Height = h-1;

            ((Control)ebSource as Control).Location = new System.Drawing.Point(0, 0);
            
            pbHitType.Location = new System.Drawing.Point(_srcWidth + 1, 0);
            lblIndex.Location = new System.Drawing.Point(pbHitType.Right+1, 0);

            ((Control)ebTarget as Control).Location = new System.Drawing.Point(lblIndex.Right + 1, 0);
        	
            this.Height = h;
        }


        public void Couple(IRow<ITextPairProvider> slave)
        {
        }

        public void DeCouple()
        {
        }

        public void FocusItem()
        {
        }
        /// <summary>
        /// Only toggles visibility; focus is left alone.
        /// </summary>
        public bool FocusSafeVisible { set { this.Visible = value; } }

        /// <summary>
        /// components owns the tooltip and the image list; child controls, including both edit
        /// boxes, are disposed through the base Control.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows 0 to 8 format the first text with RowNumber+1 and row 9 with 0; rows 10 to 17
        /// format the second text with RowNumber-9 (1 to 8); all other rows, negatives included,
        /// get the third text without a number. The "C" variants are used for LSC hits whose Target
        /// is null or empty.
        /// </summary>
        private void updateToolTips()
        {
            string tt;
            LSCHit lschit = data as LSCHit;
            if (RowNumber >= 0 && RowNumber <= 9)
            {
                if (lschit!=null && String.IsNullOrEmpty(lschit.Target))
                    tt = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip1C");
                else
                    tt = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip1");
                if (RowNumber <9)
                    tt = String.Format(tt, RowNumber + 1);
                else
                    tt = String.Format(tt, RowNumber + 1 - 10);
            }
            else
            {
                if (RowNumber > 9 && RowNumber < 18)
                {
                    if (lschit != null && String.IsNullOrEmpty(lschit.Target))
                        tt = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip2C");
                    else
                        tt = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip2");
                    tt = String.Format(tt, RowNumber - 9);
                }
                else
                    if (lschit != null && String.IsNullOrEmpty(lschit.Target))
                        tt = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip3C");
                    else
                        tt = RentaZoResourceManager.Instance.GetString("TranslationHitRow.Tooltip3");
            }

            // The same text is attached to all four controls so hovering anywhere on the row shows
            // it.
            toolTip.SetToolTip(pbHitType, tt);
            toolTip.SetToolTip(lblIndex, tt);
            toolTip.SetToolTip(ebSource as Control, tt);
            toolTip.SetToolTip(ebTarget as Control, tt);
        }

        /// <summary>
        /// Image keys match those named in InitializeComponent; a corpus hit whose source is none
        /// of the three checked values falls through to corpus_biling, and any hit that is neither
        /// TM nor corpus clears the icon.
        /// </summary>
        private void updateHitTypeImage()
        {
            if ((object)data is TMHit)
            {
                pbHitType.Image = ilHitTypes.Images["tm"];
                return;
            }
            else if ((object)data is CorpusHit)
            {
                CorpusHit corp = data as CorpusHit;
                if (corp.CorpusRow.HitSource == CorpusHitSources.AlignmentAuto)
                    pbHitType.Image = ilHitTypes.Images["corpus_align_auto"];
                else if (corp.CorpusRow.HitSource == CorpusHitSources.AlignmentManual)
                    pbHitType.Image = ilHitTypes.Images["corpus_align_manual"];
                else if (corp.CorpusRow.HitSource == CorpusHitSources.MonoLing)
                    pbHitType.Image = ilHitTypes.Images["corpus_monoling"];
                else
                    pbHitType.Image = ilHitTypes.Images["corpus_biling"];
                return;
            }
            pbHitType.Image = null;
        }

        /// <summary>
        /// A kiválasztás esemény átesik
        /// </summary>
        public ChosenEventHandler Chosen;
        /// <summary>
        /// Chosen is a public delegate field rather than an event; it is raised with null arguments
        /// and only when something is attached.
        /// </summary>
        private void ctrl_DoubleClick(object sender, MouseEventArgs e)
        {
            if (Chosen != null) Chosen(this, null);
        }
    }
}
