/*
 * Defines a grid row that edits one source/target segment pair in place inside a TMDirectEditGrid.
 * UpdateActiveGUIRow fetches both segments from the parent grid by sourceIndex and renders them as
 * RTF. An edit reported through RTFTextChanged marks that side dirty and at once pushes the row's
 * current segment into the grid cache with a timestamp. SaveData later converts the edited RTF
 * back into segments, writes them to the cache and reloads the row. The blockLayout flag guards
 * against re-entry while the content or sizes are being changed, and the active column is read
 * from and written to the parent grid rather than kept on the row.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Common.Doc;

namespace RentaZo.Controls
{
    public class TMDirectEditRow : SegmentPairRowBase
    {
        private System.ComponentModel.IContainer components;
        protected static Color colorIndexInactive = Color.FromArgb(230, 230, 230);
        /// <summary>
        /// A direct cast, so it throws if the row is hosted by any other control type and returns
        /// null when the row has no parent. UpdateLayout and the column properties dereference it
        /// without a check, so the row must be hosted before they run.
        /// </summary>
        protected new TMDirectEditGrid Parent
        {
            get
            {
                return (TMDirectEditGrid)base.Parent;
            }
        }

        public int DisplayedIndex
        {
            get
            {
                return this.displayedIndex;
            }
            set
            {
                this.displayedIndex = value;
            }
        }

        /// <summary>
        /// Stays -1 until assigned, so a row that is laid out before then shows "-1.".
        /// </summary>
        private int displayedIndex = -1;
        private bool sourceTextChanged;     // Text modified in source?
        private bool targetTextChanged;     // Text modified in target?
        /// <summary>
        /// Stamped when a side is first marked dirty, so the later cache write in SaveData carries
        /// the time of the edit, not the time of the save.
        /// </summary>
        private DateTime modified;          //modification time of text

        public void RTFTextChanged(RichTextBox sender)
        {
            // Reference comparison; a box that is neither txtSource nor txtTarget changes nothing.
            if ((object)sender == (object)this.txtSource)
            {
                this.SourceTextChanged = true;
            }

            if ((object)sender == (object)this.txtTarget)
            {
                this.TargetTextChanged = true;
            }
        }

        public bool SourceTextChanged
        {
            get
            {
                return this.sourceTextChanged;
            }
            set
            {
                // Assigning false is ignored, so the flag can only be cleared through the field
                // (in UpdateActiveGUIRow and SaveData). Each true assignment writes to the cache
                // again and refreshes the timestamp. The target side is passed as null.
                if (value)
                {
                    //  sets the modified source segment in the grid cache
                    Parent.SetSegments(this.sourceIndex, sourceSegment, null, this.modified = DateTime.Now);
                    this.sourceTextChanged = true;
                }
            }
        }

        public bool TargetTextChanged
        {
            get
            {
                return this.targetTextChanged;
            }
            set
            {
                // Mirror of SourceTextChanged, passing null for the source side.
                if (value)
                {
                    //  sets the modified target segment in the grid cache
                    Parent.SetSegments(this.sourceIndex, null, targetSegment, this.modified = DateTime.Now);
                    this.targetTextChanged = true;
                }
            }
        }

        public static Color ColorIndexInactive
        {
            get
            {
                return colorIndexInactive;
            }
            set
            {
                colorIndexInactive = value;
            }
        }

        public int SourceCharacterPosition
        {
            get
            {
                return this.txtSource.SelectionStart;
            }
        }

        public int TargetCharacterPosition
        {
            get
            {
                return this.txtTarget.SelectionStart;
            }
        }

        public override RichTextBox ActiveTextBox
        {
            get
            {
                // Uses the grid's ActiveColumn, not the row's own activeColumn field; any value
                // other than 1 or 2 yields null.
                if (this.Parent.ActiveColumn == 1)
                {
                    return this.txtSource;
                }
                if (this.Parent.ActiveColumn == 2)
                {
                    return this.txtTarget;
                }
                return null;
            }
        }

        public RichTextBox InactiveTextBox
        {
            get
            {
                if (this.Parent.ActiveColumn == 1)
                {
                    return this.txtTarget;
                }
                else if (this.Parent.ActiveColumn == 2)
                {
                    return this.txtSource;
                }

                return null;
            }
        }

        public TMDirectEditRow()
            : base()
        {
            // The base constructor has already subscribed TranslationRow_Layout. Removing it here
            // means this row re-lays itself out only on font changes, box resize requests or
            // explicit UpdateLayout calls.
            this.unsubscribeLayout();

            this.InitializeComponent();
            this.SuspendLayout();

            this.txtSource.MouseDown += new MouseEventHandler(this.row_MouseDown);
            // Only a starting position; UpdateLayout recomputes both Left values.
            this.txtTarget.Location = new Point(280, 0);
            this.txtTarget.MouseDown += new MouseEventHandler(this.row_MouseDown);

            this.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.lblIndex.Location = new Point(0, 0);
            this.lblIndex.Size = new Size(80, 80);
            this.lblIndex.MouseDown += new MouseEventHandler(this.row_MouseDown);

            this.Name = "TMDirectEditRow";
            this.Size = new Size(480, 80);
            this.MouseDown += new MouseEventHandler(this.row_MouseDown);

            this.ResumeLayout(false);
        }

        private void row_MouseDown(object sender, MouseEventArgs e)
        {
            // Computed before SetActive so it reflects the state before the click. Only a text box
            // can qualify, so a click on the label or on the row background always counts as a new
            // entry.
            bool alreadyActive =
                (this.IsActive() && (
                (sender == this.txtSource && this.Parent.ActiveColumn == 1) ||
                (sender == this.txtTarget && this.Parent.ActiveColumn == 2)));

            this.SetActive();
            if (sender == this.txtSource)
            {
                this.Parent.ActiveColumn = 1;
            }

            if (sender == this.txtTarget)
            {
                this.Parent.ActiveColumn = 2;
            }

            if (!alreadyActive)
            {
                // Unlike the Enter path in the base class, this raises Row_TextboxEntered with
                // null EnterArgs and ignores BlockEvents.
                this.OnRow_TextboxEntered(this, null);
            }
        }

        public override void UpdateActiveGUIRow()
        {
            // A negative index means no segment is bound, so the row keeps its current content.
            if (this.sourceIndex < 0) return;

            // Holding blockLayout makes UpdateLayout return at once while the Rtf properties below
            // are replaced.
            this.blockLayout = true;
            // Both dirty flags are reset before reloading, so any unsaved box text is discarded
            // rather than saved.
            this.sourceTextChanged =
                this.targetTextChanged =
                false;

            if (this.Parent != null)
            {
                this.SourceSegment = this.Parent.GetSourceSegment(this.sourceIndex);
            }
            else
            {
                this.SourceSegment = null;
            }
            if (this.Parent != null)
            {
                this.TargetSegment = this.Parent.GetTargetSegment(this.sourceIndex);
            }
            else
            {
                this.TargetSegment = null;
            }

            // If either segment is missing, the boxes keep their old text and blockLayout is
            // released.
            if ((object)this.sourceSegment == null ||
                (object)this.targetSegment == null)
            {
                this.blockLayout = false;
                return;
            }


            // The source and target calls differ only in the language settings for their side and
            // in the seventh argument (true here, false for the target).
            this.txtSource.Rtf = RichTextAdapter.Segment2RTF(
                this.sourceSegment,
                null,
                ProjectLanguageInfo.RTLSource,
                ProjectLanguageInfo.CCJKSource,
                ProjectLanguageInfo.SourceLanguage,
                false,
                true,
                false
                );

            this.txtTarget.Rtf = RichTextAdapter.Segment2RTF(
                this.targetSegment,
                null,
                ProjectLanguageInfo.RTLTarget,
                ProjectLanguageInfo.CCJKTarget,
                ProjectLanguageInfo.TargetLanguage,
                false,
                false,
                false
                );


            this.blockLayout = false;
        }

        public override void UpdateLayout()
        {
            // Re-entry guard: the size and text changes below can trigger further resize requests,
            // and this flag keeps those from restarting the layout.
            if (this.blockLayout) return;
                      
            blockLayout = true;

            this.lblIndex.BackColor = this.IsActive() ? SegmentPairRowBase.colorIndexActive : colorIndexInactive;
            this.lblIndex.ForeColor = (lblIndex.BackColor.GetBrightness() > 0.4 ? System.Drawing.Color.Black : System.Drawing.Color.White);

            this.txtSource.UpdateFontSettings(true);
            this.txtTarget.UpdateFontSettings(false);

            // Builds a run of eights with as many digits as VirtualSize, so PreferredWidth
            // measures the widest index the grid can show. For example, count 250 gives 8, then 88
            // at i = 10 and 888 at i = 100, and stops at i = 1000. Any count below 10 leaves "8".
            // The real index text is set further down.
            int count = this.Parent.VirtualSize;
            int wwww = 8;
            for (int i = 10; i <= count; i *= 10)
            {
                wwww += 8 * i;
            }
            this.lblIndex.Text = wwww.ToString() + ".";
            this.lblIndex.Width = Math.Max(Row.indexColumnMinWidth, this.lblIndex.PreferredWidth);

            //find the correct size of the txtSource and txtTarget:
            this.txtSource.Width = this.txtTarget.Width = (this.Width - this.lblIndex.Width - 1) / 2;
            //use the rounding error created if DPI scale is not 100%:
            this.lblIndex.Width = this.Width - this.txtSource.Width - this.txtSource.Width - 1;

            // set the height of the text boxes
            int neededHeightSrc = this.txtSource.GetHeightWithLines(this.txtSource.GetLineCount());
            int neededHeightTrg = this.txtTarget.GetHeightWithLines(this.txtTarget.GetLineCount());
            // The row is as tall as the taller of the two texts, never shorter than the label's
            // preferred height, and capped at the parent's client height.
            this.Height = Math.Max(this.lblIndex.PreferredHeight, Math.Max(neededHeightSrc, neededHeightTrg));
            //if too high, then truncate it to the container:
            if (this.Height > this.Parent.ClientRectangle.Height)
            {
                this.Height = this.Parent.ClientRectangle.Height;
            }
            this.lblIndex.Height = this.txtSource.Height = this.txtTarget.Height = this.Height;

            //It's too high for one screen now:
            if (neededHeightSrc > this.Height)
            {
                // show the vertical scroll bars when the text is too long
                this.txtSource.EnableScrolling();
            }
            else
            {
                // hide the vertical scroll bars when the text fits in
                this.txtSource.DisableScrolling();
            }
            if (neededHeightTrg > this.Height)
            {
                this.txtTarget.EnableScrolling();
            }
            else
            {
                this.txtTarget.DisableScrolling();
            }

            this.lblIndex.Text = this.displayedIndex.ToString() + ".";

            this.txtSource.Left = this.lblIndex.Width;
            // Leaves a 1-pixel gap between the two boxes.
            this.txtTarget.Left = this.txtSource.Left + this.txtSource.Width + 1;

            this.blockLayout = false;
        }

        // saves the data linked with this control
        // (i.e. segment or annotations have to be updated)
        public override bool SaveData()
        {
            // Returns false only when neither side is dirty; otherwise it returns true.
            if (!this.sourceTextChanged && !this.targetTextChanged)
            {
                return false;
            }

            bool SegmentModified = false;
            Segment newSourceSegment = null;
            Segment newTargetSegment = null;
            // One status object is shared by both conversions, but it is not passed on to
            // SetSegments.
            TranslationSegmentStatus segmentStatus = new TranslationSegmentStatus();

            if (this.sourceTextChanged)
            {
                // Requires a non-null segment on each dirty side, since its Id is carried over to
                // the rebuilt segment.
                newSourceSegment = RichTextAdapter.RTF2Segment(
                    true,
                    this.txtSource.Rtf,
                    this.sourceSegment,
                    segmentStatus,
                    this.sourceSegment.Id);

                this.sourceSegment = newSourceSegment;
                this.sourceTextChanged = false;
                SegmentModified = true;

            }

            if (this.targetTextChanged)
            {
                newTargetSegment = RichTextAdapter.RTF2Segment(
                    true,
                    this.txtTarget.Rtf,
                    this.targetSegment,
                    segmentStatus,
                    this.targetSegment.Id);
                this.targetSegment = newTargetSegment;
                this.targetTextChanged = false;
                SegmentModified = true;

            }

            if (SegmentModified)
            {
                //  set the modified segments in the cache from the row
                Parent.SetSegments(this.sourceIndex, newSourceSegment, newTargetSegment, this.modified);
                // Re-renders both boxes from the cache and clears the dirty flags again.
                this.UpdateActiveGUIRow();
            }
            return true;
        }

        public override void SetInactive()
        {
            // Saving happens before the selection and colours change, so leaving the row commits
            // pending edits. The base SetInactive is not called; its selection reset is repeated
            // on the next line instead.
            this.SaveData();
            this.txtSource.SelectionLength = this.txtTarget.SelectionLength = 0;
            this.lblIndex.BackColor = colorIndexInactive;
            this.lblIndex.ForeColor = (lblIndex.BackColor.GetBrightness() > 0.4 ? System.Drawing.Color.Black : System.Drawing.Color.White);
        }

        public override void FocusRow()
        {
            this.lblIndex.BackColor = SegmentPairRowBase.colorIndexActive;
            this.lblIndex.ForeColor = (lblIndex.BackColor.GetBrightness() > 0.4 ? System.Drawing.Color.Black : System.Drawing.Color.White);

            this.FocusActiveColumn();
        }

        public void FocusActiveColumn()
        {
            // Any column value other than 1 focuses the target box.
            if (this.Parent.ActiveColumn == 1)
            {
                this.txtSource.Focus();
            }
            else
            {
                this.txtTarget.Focus();
            }
        }
    }
}
