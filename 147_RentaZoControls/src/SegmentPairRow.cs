/*
 * Displays one source/target segment pair as a row of rich text boxes with an index label and an
 * optional status control, and writes edits back into the segments. UpdateActiveGUIRow renders the
 * segments to RTF and keeps the caret, then calls UpdateLayout to size and place the children.
 * Typing flips TextChanged, and SaveData, run on leaving the row or source box, parses the RTF
 * back into segments and raises the segment-changed notification. Editing the source is a separate
 * mode, entered through OnEditSource and left through endSourceEditing; the readonly flags and
 * that mode together decide which box accepts input and how it is coloured.
 */
using System;
using System.Text;
using RentaZo.Common;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using RentaZo.Common.Interfaces;

namespace RentaZo.Controls
{
    public class SegmentPairRow : SegmentPairRowBaseWithStatus, IActiveControlProvider, IEditableControl
    {
        private IContainer components; // required by designer

        /// <summary>
        /// Controls whether the status control is shown and given the status, and whether a text
        /// change marks the status as partially edited.
        /// </summary>
        bool showStatus = true;

        public bool ShowStatus { get { return showStatus; } set { showStatus = value; } }
        private int rowNumber;
        public int RowNumber { get { return rowNumber; } set { rowNumber = value; } }

        private int maxHeight;
        private bool considerMaxHeight;
        public bool ConsiderMaxHeight { get { return considerMaxHeight; } set { considerMaxHeight = value; } }
        public int MaxHeight { get { return maxHeight; } set { maxHeight = value; } }

        /// <summary>
        /// True between beginSourceEditing and endSourceEditing; while false, the source box is
        /// readonly unless SourceAlwaysEditable is set.
        /// </summary>
        private bool sourceTextInUserEditMode = false;

        private bool sourceAlwaysEditable = false;
        public bool SourceAlwaysEditable
        {
            get { return sourceAlwaysEditable; }
            // Reapplies the readonly flags and colours at once so the source box reflects the new
            // setting.
            set { sourceAlwaysEditable = value; updateReadonlyStates(); }
        }

        /// <summary>
        /// Static, so changing it affects every row, but only from each row's next colour update.
        /// </summary>
        protected static Color colorTextBoxReadonly = Color.LightGray;

        public static Color ColorTextBoxReadonly
        {
            get { return colorTextBoxReadonly; }
            set { colorTextBoxReadonly = value; }
        }

        private event EventHandler indexLabelDblClicked;

        public event EventHandler Row_IndexLabelDblClicked
        {
            add { indexLabelDblClicked += value; }
            remove { indexLabelDblClicked -= value; }
        }

        private event Row_TextChangedEventHandler rowTextChanged;

        public event Row_TextChangedEventHandler Row_TextChanged
        {
            add { rowTextChanged += value; }
            remove { rowTextChanged -= value; }
        }

        public SegmentPairRow()
        {
            // In the designer the child controls and handlers are not created at all.
            if (DesignHelper.IsDesigning())
                return;

            InitializeComponent();

            lblIndex.DoubleClick += new System.EventHandler(this.lblIndex_DoubleClick);
            txtSource.Leave += new System.EventHandler(this.txtSource_Leave);

            this.BlockEvents = false;
            BlockLayout = false;
            sourceSegment = null;
            targetSegment = null;
            status = null;
            this.textChanged = false;
            toolTip.SetToolTip
                (lblIndex,
                RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "ResolveErrorsWarnings.SegmentPairRow.Tooltip"));
        }

        public override RichTextBox ActiveTextBox
        {
            get
            {
                // Column 1 means the source box; any other value, including 0, yields the target
                // box.
                if (this.ActiveColumn == 1)
                    return txtSource;
                else
                    return txtTarget;
            }
        }

        /// <summary>
        /// The row edits a segment pair when it holds one (IEditableControl, as the older resolve screen hands the row on
        /// as its dedicated editable).
        /// </summary>
        public bool HasCurrentItem => this.SourceSegment != null || this.TargetSegment != null;

        public bool BlockSegmentConfirmation
        {
            // Passes straight through to the status control, which holds the actual flag.
            get { return this.statusControl.BlockConfirm; }
            set { this.statusControl.BlockConfirm = value; }
        }

        private bool allowExternalControlOfMaxHeight;
        public bool AllowExternalControlOfMaxHeight
        {
            get { return allowExternalControlOfMaxHeight; }
            // Relayouts immediately because this flag switches how the row height is chosen.
            set { allowExternalControlOfMaxHeight = value; UpdateLayout(); }
        }

        public bool BlockLayout;

        private bool isReadonly;
        public bool IsReadonly
        {
            get { return isReadonly; }
            // Setting the flag to false also closes any source edit in progress, which parses the
            // source text back into the segment.
            set { isReadonly = value; if (!value) endSourceEditing(); updateReadonlyStates(); }
        }

        private bool isSourceReadonly;
        public bool IsSourceReadonly
        {
            get { return isSourceReadonly; }
            set { isSourceReadonly = value; if (!value) endSourceEditing(); updateReadonlyStates(); }
        }

        public override void UpdateActiveGUIRow()
        {
            BlockLayout = true;
            // Both segments are needed to render; with either missing, nothing is redrawn.
            if (sourceSegment == null || targetSegment == null)
                return;

            // The caret is remembered as its distance from the end of the text, so it stays next
            // to the same trailing text after re-rendering: length 20 with caret at 15 gives 5,
            // and a new length of 22 puts it back at 17.
            int tmptargetselstart = txtTarget.Text.Length - txtTarget.SelectionStart;
            int tmpsrcselstart = txtSource.Text.Length - txtSource.SelectionStart;

            if (status != null)
            {
                // The target becomes readonly when the status is locked or reports readonly; the
                // property is written only when the value actually differs.
                if (txtTarget.ReadOnly != (status.Locked || status.IsReadonly()))
                {
                    txtTarget.ReadOnly = status.Locked || status.IsReadonly();
                }
            }

            string tmpSourceRTF = RichTextAdapter.Segment2RTF(sourceSegment, status, txtSource.RightToLeft,
                RentaZo.Common.ProjectLanguageInfo.CCJKSource, RentaZo.Common.ProjectLanguageInfo.SourceLanguage,
                inTransDoc, true, false);
            txtSource.Rtf = tmpSourceRTF;

            string tmpTargetRTF = RichTextAdapter.Segment2RTF(targetSegment, status, txtTarget.RightToLeft,
                RentaZo.Common.ProjectLanguageInfo.CCJKTarget, RentaZo.Common.ProjectLanguageInfo.TargetLanguage,
                inTransDoc, false, false);
            txtTarget.Rtf = tmpTargetRTF;

            tmptargetselstart = txtTarget.Text.Length - tmptargetselstart;
            // A result of zero or less, when the new text is shorter than the saved distance,
            // leaves the selection as the RTF assignment left it; values past the end are clamped
            // to the text length.
            if (tmptargetselstart > 0)
            {
                if (tmptargetselstart >= txtTarget.Text.Length)
                    tmptargetselstart = txtTarget.Text.Length;
                txtTarget.SelectionStart = tmptargetselstart;
            }

            tmpsrcselstart = txtSource.Text.Length - tmpsrcselstart;
            if (tmpsrcselstart > 0)
            {
                if (tmpsrcselstart >= txtSource.Text.Length)
                    tmpsrcselstart = txtSource.Text.Length;
                txtSource.SelectionStart = tmpsrcselstart;
            }

            if (showStatus)
                statusControl.DataSource = status;

            // Freshly rendered text counts as unedited, so the next SaveData does nothing until
            // the user types.
            textChanged = false;

            BlockLayout = false;
            UpdateLayout();
        }

        public override void UpdateLayout()
        {
            // BlockLayout stops reentrant layout passes, and BlockEvents suppresses change events
            // while the children are resized.
            if (BlockLayout)
                return;
            BlockLayout = true;
            BlockEvents = true;

            lblIndex.BackColor = colorIndexActive;
            // Text colour follows background brightness: above 0.4 it is black, otherwise white.
            lblIndex.ForeColor = lblIndex.BackColor.GetBrightness() > 0.4 ? Color.Black : Color.White;

            updateColors();

            if (RentaZo.Common.ProjectLanguageInfo.CCJKSource || RentaZo.Common.ProjectLanguageInfo.CCJKTarget)
                RentaZo.Common.RichTextAdapter.CreateCcjkFonts(RentaZo.Common.Application.UserApplicationData.Instance.CcjkTextFontSize);

            txtSource.UpdateFontSettings(true);
            txtTarget.UpdateFontSettings(false);

            int sourceHeight = txtSource.GetHeightWithLines(txtSource.GetLineCount());
            int targetHeight = txtTarget.GetHeightWithLines(txtTarget.GetLineCount());

            // The width is measured with a dot on each side, and the text then drops the leading
            // dot, so the label keeps a little spare room around the number.
            lblIndex.Text = "." + RowNumber.ToString() + ".";
            lblIndex.Width = lblIndex.PreferredWidth;
            
            // The row needs the tallest of the label, the status control's minimum and the full
            // content of either text box; MaxHeight caps this only when ConsiderMaxHeight is set.
            int height = Math.Max(lblIndex.PreferredHeight,
                Math.Max(statusControl.GetMinimalHeight(), 
                    Math.Max(sourceHeight, targetHeight)));

            if (ConsiderMaxHeight)
                height = Math.Min(maxHeight, height);

            lblIndex.Text = "" + RowNumber + ".";

            int statusWidth = 0;
            if (showStatus)
                statusWidth = statusControl.Width;

            // The remaining width is split between the boxes, with 5 pixels reserved for gaps: a
            // client width of 600, label 30 and status 100 give source (600-30-100-5)/2 = 232 and
            // target 233.
            txtSource.Width = (this.ClientSize.Width - lblIndex.Width - statusWidth - 5) / 2;
            txtTarget.Width = this.ClientSize.Width - lblIndex.Width - statusWidth - txtSource.Width - 5;

            if (allowExternalControlOfMaxHeight)
            {
                // In this mode the row never shrinks below its current Height, so a height set
                // from outside wins whenever it is larger.
                int newHeight = Math.Max(height, this.Height);
                this.Height = newHeight;
                lblIndex.Height = newHeight - 1;
                statusControl.Height = lblIndex.Height;
                txtSource.Height = lblIndex.Height;
                txtTarget.Height = lblIndex.Height;
            }
            else
            {
                lblIndex.Height = height;
                statusControl.Height = lblIndex.Height;
                txtSource.Height = lblIndex.Height;
                txtTarget.Height = lblIndex.Height;
                this.Height = lblIndex.Height + 1;
            }

            // Scrolling is turned on only when the content is taller than the row minus its
            // 1-pixel bottom gap.
            if (sourceHeight > this.Height - 1)
                txtSource.EnableScrolling();
            else
                txtSource.DisableScrolling();
            
            if (targetHeight > this.Height - 1)
                txtTarget.EnableScrolling();
            else
                txtTarget.DisableScrolling();

            // Children are placed left to right with 1–2 pixel gaps: with the widths above, source
            // at 32, target at 265 and status at 499.
            txtSource.Left = lblIndex.Width + 2;
            txtTarget.Left = txtSource.Left + txtSource.Width + 1;
            if (showStatus)
                statusControl.Left = txtTarget.Left + txtTarget.Width + 1;
            statusControl.Visible = showStatus;
            BlockLayout = false;
            BlockEvents = false;
        }

        public bool TextChanged
        {
            get
            {
                return textChanged;
            }
            set
            {
                // Ignored in the designer and while blockTextChanged is set; otherwise the row
                // listener is notified on every assignment, including resets to false.
                if (DesignHelper.IsDesigning())
                    return;

                if (blockTextChanged)
                    return;
                textChanged = value;
                // The first edit moves a visible status to PartiallyEdited and refreshes the
                // status control, reusing its status-changed handler.
                if (textChanged && ShowStatus && status != null
                    && status.TranslationState != TranslationState.PartiallyEdited)
                {
                    status.TranslationState = TranslationState.PartiallyEdited;
                    statusControl.UpdateShownValues();
                    this.statusControl_Status_StatusChanged(this, null);
                }
                if (rowTextChanged != null)
                    rowTextChanged(this, null);
            }
        }

        public override bool SaveData()
        {
            // Returns false when there is nothing to save; true means the segments were rebuilt
            // from the text boxes and redrawn.
            if (this.Controls.Count == 0 || sourceSegment == null || this.Parent == null)
                return false;

            if (!textChanged)
                return false;

            int tmptargetselstart = txtTarget.Text.Length - txtTarget.SelectionStart;
            int tmpsrcselstart = txtSource.Text.Length - txtSource.SelectionStart;

            // The source text is read back only when it is always editable; during a source edit
            // session endSourceEditing does that instead.
            if (sourceAlwaysEditable)
                this.SourceSegment = RichTextAdapter.RTF2Segment(txtSource.Rtf, sourceSegment, status, sourceSegment.Id);

            // The target is parsed with the source segment as reference and keeps its own Id.
            TargetSegment = RichTextAdapter.RTF2Segment(txtTarget.Rtf, sourceSegment, status, targetSegment.Id);
            OnRow_SegmentChanged(this, sourceSegment, targetSegment, status);
            textChanged = false;

            UpdateActiveGUIRow();

            // The caret is restored again after the redraw, counted from the end of the text and
            // clamped at 0.
            txtTarget.SelectionStart = Math.Max(0, txtTarget.Text.Length - tmptargetselstart);
            txtSource.SelectionStart = Math.Max(0, txtSource.Text.Length - tmpsrcselstart);
            return true;
        }

        public void OnEditSource()
        {
            // A fully readonly row ignores the request; a source-readonly row still has its
            // highlights cleared and is redrawn, without entering edit mode.
            if (this.isReadonly)
                return;

            beginSourceEditing();

            Segment sourceSegment = SourceSegment;
            sourceSegment.HighLights = null;

            UpdateActiveGUIRow();

            // A copy of the segment is kept as original only the first time, so repeated edits
            // still refer to the first unedited state, already without highlights.
            Segment sourceedit = this.SourceSegment;
            if (sourceedit.original == null)
                sourceedit.original = sourceedit.Clone();
        }

        public void SendRichTextBoxRightClk(RichTextBox rtb, int pos, Point p)
        {
            if (this.ContextMenu != null)
            {
                // The click point is relative to the text box, so the box's Left and Top are added
                // to place the menu in the parent's coordinates.
                Point newPoint = new Point(rtb.Left + p.X, rtb.Top + p.Y);
                this.ContextMenu.Show(rtb.Parent, newPoint);
            }
        }

        private void beginSourceEditing()
        {
            if (this.isReadonly || this.isSourceReadonly)
                return;

            if (sourceTextInUserEditMode)
                return;

            // Pending target edits are saved first so the redraw below does not throw them away.
            SaveData();
            sourceTextInUserEditMode = true;
            // The symbol counts are stored so endSourceEditing can restore them before the text is
            // parsed back.
            txtSource.SaveSymbolNums();
            updateReadonlyStates();
            UpdateActiveGUIRow();
        }

        private void endSourceEditing()
        {
            if (!sourceTextInUserEditMode)
                return;

            txtSource.RestoreNumberofSymbols();

            // The source is parsed first so the target can be rebuilt against the edited source.
            this.sourceSegment = RichTextAdapter.RTF2Segment(txtSource.Rtf, sourceSegment, this.status, sourceSegment.Id);
            this.targetSegment = RichTextAdapter.RTF2Segment(txtTarget.Rtf, this.sourceSegment, status, targetSegment.Id);
            this.OnRow_SegmentChanged(this, sourceSegment, targetSegment, status);

            sourceTextInUserEditMode = false;
            // The source box is re-rendered once edit mode is off, so it shows the segment as
            // parsed rather than the raw edited text.
            txtSource.Rtf = RichTextAdapter.Segment2RTF(this.sourceSegment, this.status,
                txtSource.RightToLeft, RentaZo.Common.ProjectLanguageInfo.CCJKSource, RentaZo.Common.ProjectLanguageInfo.SourceLanguage,
                inTransDoc, true, false);

            updateReadonlyStates();
            UpdateActiveGUIRow();
        }

        private void lblIndex_DoubleClick(object sender, EventArgs e)
        {
            if (indexLabelDblClicked != null)
                indexLabelDblClicked(this, null);
        }

        private void txtSource_Leave(object sender, EventArgs e)
        {
            // Leaving the source box ends any source edit session and then saves pending edits.
            onleavingEditedSource();
        }

        private void onleavingEditedSource()
        {
            endSourceEditing();
            SaveData();
        }

        private void updateReadonlyStates()
        {
            // The source accepts input only when neither readonly flag is set and it is always
            // editable or in edit mode; the target depends only on IsReadonly.
            txtSource.ReadOnly = isReadonly || isSourceReadonly ||
                (!sourceAlwaysEditable && !sourceTextInUserEditMode);
            txtTarget.ReadOnly = isReadonly;
            updateColors();
        }

        private void updateColors()
        {
            // Precedence is locked, then readonly, then edit mode; the source box has a separate
            // colour while being edited.
            if (status != null && status.Locked)
                txtSource.BackColor = SegmentPairRowBaseWithStatus.colorLocked;
            else if (isReadonly || isSourceReadonly)
                txtSource.BackColor = colorTextBoxReadonly;
            else if (!sourceAlwaysEditable)
                txtSource.BackColor = sourceTextInUserEditMode ? colorSourceTextEditable : colorTextBoxNotSelected;
            else
                txtSource.BackColor = colorTextBoxNotSelected;

            if (status != null && status.Locked)
                txtTarget.BackColor = SegmentPairRowBaseWithStatus.colorLocked;
            else if (isReadonly)
                txtTarget.BackColor = colorTextBoxReadonly;
            else
                txtTarget.BackColor = colorTextBoxNotSelected;

            txtSource.ForeColor = txtSource.BackColor.GetBrightness() > 0.4 ? Color.Black : Color.White;
            txtTarget.ForeColor = txtTarget.BackColor.GetBrightness() > 0.4 ? Color.Black : Color.White;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        protected override void OnLeave(EventArgs e)
        {
            // Pending edits are saved whenever focus leaves the row.
            SaveData();
            base.OnLeave(e);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // SegmentPairRow
            // 
            this.ResumeLayout(false);
        }

        public Control ActiveControlForCommands
        {
            // Commands are routed to the row itself rather than to the focused text box.
            get { return this; }
        }

        #endregion
    }
}
