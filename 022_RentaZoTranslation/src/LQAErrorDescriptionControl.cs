/*
 * A WinForms user control for recording one error: it shows a read-only segment and an editable
 * corrected segment in two custom edit boxes, a read-only comment history, a box for typing a new
 * comment and a duplicate flag. The constructor builds the designer controls first, then creates
 * the edit boxes and places them inside the two empty panels the designer laid out. Callers fill
 * the control through HighlightedText, CorrectText and CommentItems, then read back the segments,
 * the comment list, CommentAdded and IsDuplicate. A new comment is stamped with CurrentUserName
 * and the current UTC time and goes to the front of the shared list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Controls.EditBox;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Languages;

using RentaZo.CoreStructures;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Translation
{
    public partial class LQAErrorDescriptionControl : UserControl
    {
        /// <summary>
        /// Author stored on each comment added through the button; nothing here assigns it, so it
        /// stays null unless the caller sets it first.
        /// </summary>
        public string CurrentUserName;

        /// <summary>
        /// Becomes true on the first comment added through the button and is never reset here;
        /// assigning CommentItems does not change it.
        /// </summary>
        private bool commentAdded;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CommentAdded
        {
            get { return this.commentAdded; }
        }
        private List<LQACommentItem> commentItems = new List<LQACommentItem>();

        /// <summary>
        /// Creates the ErrorDescriptionControl object.
        /// </summary>
        public LQAErrorDescriptionControl()
        {
            // In the designer the constructor stops before InitializeComponent, so the child
            // controls and both edit box fields stay null; OnPaintBackground makes the same check
            // before touching them.
            if (DesignHelper.IsDesigning())
                return;

            InitializeComponent();
            // The Fixed3D panels wrap borderless text boxes, so giving each panel its text box's
            // back color makes the pair look like one framed field.
            this.pnlNewComment.BackColor = this.txtBNewComment.BackColor;
            this.pnlComments.BackColor = this.txtBComment.BackColor;
            // Must run after InitializeComponent, because the edit boxes are added to panels that
            // InitializeComponent creates.
            this.initializeEditBoxes();
            // Runs last so the localizer sees every control, including the two edit boxes.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        private IEditBox highlightedSegmentEditBox;
        private IEditBox correctedSegmentEditBox;

        /// <summary>
        /// Initializes the edit boxes, sets the edit box properties.
        /// </summary>
        private void initializeEditBoxes()
        {
            // Both boxes are created for the target language; only the background color and
            // ReadOnly flag set below tell them apart.
            this.highlightedSegmentEditBox = EditBoxFactory.Create(LQALangHelper.LangPair.Target, IMEStateHelper.GetCurrentIMEContext);
            this.correctedSegmentEditBox = EditBoxFactory.Create(LQALangHelper.LangPair.Target, IMEStateHelper.GetCurrentIMEContext);

            Control hEditBox = this.highlightedSegmentEditBox as Control;
            Control cEditBox = this.correctedSegmentEditBox as Control;

            // 142 matches the height of the designer panels that host the boxes.
            this.highlightedSegmentEditBox.MaxHeight = 142;
            this.highlightedSegmentEditBox.XBorder = 1;
            this.highlightedSegmentEditBox.YBorder = 1;
            hEditBox.AllowDrop = true;
            hEditBox.AutoSize = true;
            hEditBox.BackColor = System.Drawing.SystemColors.Window;
            hEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
            hEditBox.Enabled = true;
            hEditBox.ForeColor = System.Drawing.SystemColors.WindowText;
            hEditBox.Location = new System.Drawing.Point(3, 23);
            hEditBox.Margin = new System.Windows.Forms.Padding(3);
            hEditBox.Name = "highlightedSegmentEditBox";
            hEditBox.Size = new System.Drawing.Size(227, 142);
            hEditBox.TabIndex = 2;
            this.highlightedSegmentEditBox.ReadOnly = true;
            this.highlightedSegmentEditBox.Truncated = false;
            this.highlightedSegmentEditBox.BGColor = EditBoxColors.Inactive;

            this.correctedSegmentEditBox.MaxHeight = 142;
            this.correctedSegmentEditBox.XBorder = 1;
            this.correctedSegmentEditBox.YBorder = 1;
            cEditBox.AllowDrop = true;
            cEditBox.AutoSize = true;
            cEditBox.BackColor = System.Drawing.SystemColors.Window;
            cEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
            cEditBox.Enabled = true;
            cEditBox.Location = new System.Drawing.Point(0, 168);
            cEditBox.Margin = new System.Windows.Forms.Padding(3);
            cEditBox.Name = "correctedSegmentEditBox";
            cEditBox.Size = new System.Drawing.Size(227, 142);
            cEditBox.TabIndex = 4;
            this.correctedSegmentEditBox.Truncated = false;
            this.correctedSegmentEditBox.BGColor = EditBoxColors.Active;

            // Tab moves focus from the highlighted box to the corrected box and then to the new
            // comment text box; key presses go to separate handlers per box.
            this.correctedSegmentEditBox.KeyPressed += correctedSegmentEditBox_KeyPressed;
            this.highlightedSegmentEditBox.KeyPressed += highlightedSegmentEditBox_KeyPressed;

            this.correctedSegmentEditBox.TabPressed += correctedSegmentEditBox_TabPressed;
            this.highlightedSegmentEditBox.TabPressed += highlightedSegmentEditBox_TabPressed;

            this.pnlHighlightedEditbox.Controls.Add(this.highlightedSegmentEditBox as Control);
            this.pnlCorrectedEditBox.Controls.Add(this.correctedSegmentEditBox as Control);

            // The two providers get the language pair in opposite orders: Source then Target for
            // the highlighted box, Target then Source for the corrected box.
            this.highlightedSegmentEditBox.GraphicsProvider = TheGridGraphicsProvider.GetProvider(LQALangHelper.LangPair.Source, LQALangHelper.LangPair.Target, TheGridGraphicsProvider.Targets.TranslationGrid);
            this.correctedSegmentEditBox.GraphicsProvider = TheGridGraphicsProvider.GetProvider(LQALangHelper.LangPair.Target, LQALangHelper.LangPair.Source, TheGridGraphicsProvider.Targets.TranslationGrid);
        }

        /// <summary>
        /// Excludes the region of a control from the parameter region.
        /// </summary>
        /// <param name="region"></param>
        /// <param name="control"></param>
        private void excludeControl(Region region, Control control)
        {
            // The rectangle goes through screen coordinates so it can be expressed in this
            // control's client coordinates before it is cut out of the region.
            region.Exclude(this.RectangleToClient(control.RectangleToScreen(control.Bounds)));
        }

        /// <summary>
        /// Paints the background everywhere except the area of the edit boxes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (DesignHelper.IsDesigning())
            {
                base.OnPaintBackground(e);
                return;
            }

            // The region is rebuilt from the clip's data so it can be changed freely; the clip
            // object read from Graphics is disposed right away.
            Region clip = e.Graphics.Clip;
            Region region = new Region(clip.GetRegionData());
            clip.Dispose();
            excludeControl(region, this.correctedSegmentEditBox as Control);
            excludeControl(region, this.highlightedSegmentEditBox as Control);

            // Only the area outside both edit boxes gets the base background; the region is
            // disposed only after the base call has painted with it.
            e.Graphics.Clip = region;
            base.OnPaintBackground(e);
            region.Dispose();
        }

        /// <summary>
        /// Event handler for pressing TAB key. The cursor will jump to the corrected text segment.
        /// </summary>
        /// <param name="sender"></param>
        private void highlightedSegmentEditBox_TabPressed(Control sender)
        {
            this.correctedSegmentEditBox.SetFocus();
        }

        /// <summary>
        /// Event handler for pressing TAB key. The cursor will jump to the new comment textbox.
        /// </summary>
        /// <param name="sender"></param>
        private void correctedSegmentEditBox_TabPressed(Control sender)
        {
            this.txtBNewComment.Focus();
        }

        /// <summary>
        /// Handles key presses in the highlighted text editbox.
        /// </summary>
        /// <param name="e"></param>
        private void highlightedSegmentEditBox_KeyPressed(KeyEventArgs e)
        {
            // Only Ctrl+C is handled here, with false passed to CopyToClipBoard, as for Ctrl+C in
            // the corrected box; all other keys are ignored.
            if (e.Control && e.KeyCode == Keys.C)
            {
                this.highlightedSegmentEditBox.CopyToClipBoard(false);
                return;
            }
        }

        /// <summary>
        /// Handles key presses in the correctionText editbox.
        /// </summary>
        /// <param name="e"></param>
        private void correctedSegmentEditBox_KeyPressed(KeyEventArgs e)
        {
            Uniscribe.Attr attr = Uniscribe.Attr.Default;

            if (e.Control && e.KeyCode == Keys.B)
            {
                attr.bold = true;
            }
            if (e.Control && e.KeyCode == Keys.I)
            {
                attr.italic = true;
            }
            if (e.Control && e.KeyCode == Keys.U)
            {
                attr.underline = true;
            }
            if (e.Control && !e.Shift && e.KeyCode == Keys.Oemplus)
            {
                attr.super = true;
            }
            if (e.Control && e.Shift && e.KeyCode == Keys.Oemplus)
            {
                attr.sub = true;
            }
            if (e.Control && e.KeyCode == Keys.C)
            {
                // CopyToClipBoard gets false for Ctrl+C and true for Ctrl+X.
                this.correctedSegmentEditBox.CopyToClipBoard(false);
                return;
            }
            if (e.Control && e.KeyCode == Keys.X)
            {
                this.correctedSegmentEditBox.CopyToClipBoard(true);
                return;
            }
            if (e.Control && e.KeyCode == Keys.V)
            {
                this.correctedSegmentEditBox.PasteFromClipBoard(true);
                return;
            }

            this.correctedSegmentEditBox.ApplyFormatting(attr);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Segment HighlightedText
        {
            // Returns the edit box's Segment, which comes from content converted from markup, not
            // the object passed to the setter.
            get { return this.highlightedSegmentEditBox.Segment; }
            set 
            {
                this.highlightedSegmentEditBox.AppearanceOptions = TranslationGridAppearance.Instance;
                // A null value throws here. Right-to-left display follows the target language for
                // both boxes, and the content is always loaded with isTranslation false.
                EditContent ec = SegmentConverter.Segment2Content(value.GetFinalSegmentMarkup(), null);
                bool isRtl = Language.RTLLanguages.Contains(LQALangHelper.LangPair.Target);
                bool isTranslation = false;
                this.highlightedSegmentEditBox.SetContent(ec, isRtl, isTranslation, false, false);
                (this.highlightedSegmentEditBox as Control).BackColor = this.txtBComment.BackColor;
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Segment CorrectText
        {
            // Unlike HighlightedText, the setter leaves the background color alone; read-only
            // state and color are set through IsCorrectTextEditable.
            get { return this.correctedSegmentEditBox.Segment; }
            set
            {
                this.correctedSegmentEditBox.AppearanceOptions = TranslationGridAppearance.Instance;
                EditContent ec = SegmentConverter.Segment2Content(value.GetFinalSegmentMarkup(), null);
                bool isRtl = Language.RTLLanguages.Contains(LQALangHelper.LangPair.Target);
                bool isTranslation = false;
                this.correctedSegmentEditBox.SetContent(ec, isRtl, isTranslation, false, false);

            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCorrectTextEditable
        {
            // Write-only. False makes the box read-only with the inactive color, matching the
            // highlighted box; true makes it editable with the active color.
            set 
            {
                this.correctedSegmentEditBox.ReadOnly = !value;
                if (!value)
                {
                    this.correctedSegmentEditBox.BGColor = EditBoxColors.Inactive;
                }
                else
                {
                    this.correctedSegmentEditBox.BGColor = EditBoxColors.Active;
                }
            }
        }

 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDuplicate
        {
            get { return this.cBoxDuplicate.Checked; }
            set { this.cBoxDuplicate.Checked = value; }
        }

        /// <summary>
        /// Counts items from either source, whether assigned through CommentItems or added through
        /// the button, unlike CommentAdded, which only tracks the button.
        /// </summary>
        public bool HasAnyComment
        {
            get { return commentItems.Count > 0; }
        }

        private void addComment(LQACommentItem ci)
        {
            // Index 0 puts the newest item at the front of the list; the history text is rebuilt
            // from the whole list each time.
            this.commentItems.Insert(0, ci);
            this.txtBComment.Text = LQAErrorInfo.CreateComment(commentItems);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<LQACommentItem> CommentItems
        {
            get { return this.commentItems; }
            set
            {
                // Stores the caller's list itself, so later comments added through the button are
                // inserted into that same list.
                this.commentItems = value;
                this.txtBComment.Text = LQAErrorInfo.CreateComment(commentItems);
            }
        }

        /// <summary>
        /// Event handler for the add comment button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnAddComment_Click(object sender, EventArgs e)
        {
            // Empty text is ignored, but whitespace-only text passes. Clearing the box afterwards
            // fires TextChanged, which disables the button again.
            if (this.txtBNewComment.Text != "")
            {
                this.commentAdded = true;
                LQACommentItem ci = new LQACommentItem(this.CurrentUserName, TimeStamp.UtcNow, this.txtBNewComment.Text);
                this.addComment(ci);
                this.txtBNewComment.Clear();
            }
        }

        /// <summary>
        /// Sets the state of the comment textbox.
        /// </summary>
        /// <param name="commEnabled"></param>
        public void SetCommentState(bool commEnabled)
        {
            // Only the text box is disabled; the add button still follows the text, so it stays
            // enabled if text was already entered.
            this.txtBNewComment.Enabled = commEnabled;
        }

        /// <summary>
        /// Sets the state of the "repeated error" checkbox.
        /// </summary>
        /// <param name="chckBEnabled"></param>
        public void SetRepeatErrCheckBState(bool chckBEnabled)
        {
            this.cBoxDuplicate.Enabled = chckBEnabled;
        }

        /// <summary>
        /// Event handler, enables or disables the addCommentButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBNewComment_TextChanged(object sender, EventArgs e)
        {
            // The button is enabled exactly when the text is non-empty, matching its disabled
            // start in the designer while the box is empty.
            if (txtBNewComment.Text != "")
            {
                this.btnAddComment.Enabled = true;
            }
            else this.btnAddComment.Enabled = false;
        }
    }
}
