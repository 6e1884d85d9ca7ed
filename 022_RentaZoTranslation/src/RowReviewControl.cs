/*
 * Shows the review details of one translation row in a vertically scrolling panel. The panel holds
 * the inserted match, then a header and one control for each LQA error, then a header and one
 * control for each QA error and warning. SetDisplayedData stores the document and row and rebuilds
 * the view; ClearDisplayedData sets the row to -1, which every show method treats as no data. The
 * three sections are refreshed in that order because each header is placed relative to the section
 * before it. Existing item controls are reused position by position, and leftovers are removed and
 * disposed. Mouse enter and leave events from child controls are forwarded, so the whole control
 * reports them as one area.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using Bridarix.Utils.Delegates;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation
{
    [NonLocalized]
    internal class RowReviewControl : UserControl
    {
        #region fields
        /// <summary>
        /// Document and row being shown; a rowIX of -1 means nothing is shown.
        /// </summary>
        private TranslationDocument tdoc;
        private int rowIX;
        private Label lblLQATitle;
        private Label lblQATitle;
        private InsertedMatchViewPanelControl insertedMatchCtrl;
        /// <summary>
        /// Screen DPI divided by the standard 96, used to scale margins and heights. At 144 DPI the
        /// factor is 1.5, so an 8 pixel margin becomes 12.
        /// </summary>
        private double dpiScaleX = 1;
        private double dpiScaleY = 1;
        #endregion

        [Browsable(false)]
        public event EventHandler ToggleMinorVersionTracking;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMinorVersionTrackingOn
        {
            get
            {
                return insertedMatchCtrl.IsMinorVersionTrackingOn;
            }
            set
            {
                insertedMatchCtrl.IsMinorVersionTrackingOn = value;
            }
        }

        #region delegates
        [Browsable(false)]
        public delegate void MouseEvent(bool enter);
        #endregion
        #region public methods
        /// <summary>
        /// The child controls are built before the designer check, so they exist in design mode
        /// too; only the event wiring is skipped there.
        /// </summary>
        public RowReviewControl()
        {
            this.InitializeComponent();
            this.initControlStubs();
            // Make sure WinForms can handle it
            if(DesignHelper.IsDesigning())
            {
                return;
            }
            this.Click += this.onCtrlClick;
            this.MouseEnter += this.onMouseEnter;
            this.MouseLeave += this.onMouseLeave;

            // The scroll panel fills the control, so its enter and leave events are hooked as
            // well.
            this.pnlScroll.MouseEnter += this.onMouseEnter;
            this.pnlScroll.MouseLeave += this.onMouseLeave;
        }

        /// <summary>
        /// Shows the given match directly without reading the row decoration; null hides the match
        /// control.
        /// </summary>
        public void UpdateInsertedMatchDisplay(InsertedMatch im)
        {
            if (im == null)
            {
                this.hideInsertedMatchControl();
                return;
            }
            showInsertedMatchControl();
            insertedMatchCtrl.SetDisplayData(im);
        }

        public void SetDisplayedData(TranslationDocument tdoc, int rowIX)
        {
            this.tdoc = tdoc;
            this.rowIX = rowIX;
            this.doUpdateView();
        }

        public void ClearDisplayedData()
        {
            this.tdoc = null;
            this.rowIX = -1;
            this.doUpdateView();
        }
        #endregion
        #region private methods
        /// <summary>
        /// Creates the inserted match control and the two section headers without adding them to
        /// the panel; the show methods add and remove them as needed.
        /// </summary>
        private void initControlStubs()
        {
            dpiScaleX = 1;
            dpiScaleY = 1;
            // The graphics object is needed only to read the DPI, so it is disposed at once.
            using (Graphics g = this.CreateGraphics())
            {
                dpiScaleX = g.DpiX / 96f;
                dpiScaleY = g.DpiY / 96f;
            }

            this.insertedMatchCtrl = new InsertedMatchViewPanelControl();
            this.insertedMatchCtrl.Margin = new Padding((int)(8 * dpiScaleX), (int)(8 * dpiScaleY), (int)(8 * dpiScaleX), 0);
            this.insertedMatchCtrl.MouseEnter += this.onMouseEnter;
            this.insertedMatchCtrl.MouseLeave += this.onMouseLeave;
            this.insertedMatchCtrl.ToggleMinorVersionTracking += insertedMatchCtrl_ToggleMinorVersionTracking;

            this.lblQATitle = new Label();
            this.lblQATitle.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblQATitle.Name = "lblQATitle";
            this.lblQATitle.Text = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.QAWarningsHeader");
            this.lblQATitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblQATitle.Height = (int)(24 * dpiScaleY);
            this.lblQATitle.Margin = new Padding((int)(8 * dpiScaleX), (int)(8 * dpiScaleY), (int)(8 * dpiScaleX), 0);
            this.lblQATitle.Click += this.onCtrlClick;
            this.lblQATitle.MouseEnter += this.onMouseEnter;
            this.lblQATitle.MouseLeave += this.onMouseLeave;

            this.lblLQATitle = new Label();
            this.lblLQATitle.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblLQATitle.Name = "lblQATitle";
            this.lblLQATitle.Text = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.LQAHeader");
            this.lblLQATitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblLQATitle.Height = (int)(24 * dpiScaleY);
            this.lblLQATitle.Margin = new Padding((int)(8 * dpiScaleX), (int)(8 * dpiScaleY), (int)(8 * dpiScaleX), 0);
            this.lblLQATitle.Click += this.onCtrlClick;
            this.lblLQATitle.MouseEnter += this.onMouseEnter;
            this.lblLQATitle.MouseLeave += this.onMouseLeave;
        }

        /// <summary>
        /// Controls inside the panel are disposed along with it. Only the header and match controls
        /// currently kept out of the panel are disposed here by hand.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) {
                    components.Dispose();
                }
                if (!this.pnlScroll.Controls.Contains(insertedMatchCtrl)) {
                    insertedMatchCtrl.Dispose();
                }
                if (!this.pnlScroll.Controls.Contains(lblQATitle))
                {
                    lblQATitle.Dispose();
                }
                if(!this.pnlScroll.Controls.Contains(lblLQATitle))
                {
                    lblLQATitle.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order matters. The LQA header is placed after the inserted match, and the QA header
        /// after the last LQA control, so each section must be in place before the next one is laid
        /// out.
        /// </summary>
        private void doUpdateView()
        {
            this.showInsertedMatch();
            this.showLQAErrors();
            this.showQAWarnings();
        }

        private void hideInsertedMatchControl()
        {
            if(this.pnlScroll.Controls.Contains(this.insertedMatchCtrl))
            {
                this.pnlScroll.Controls.Remove(this.insertedMatchCtrl);
            }
        }

        private void showInsertedMatchControl()
        {
            if(!this.pnlScroll.Controls.Contains(this.insertedMatchCtrl))
            {
                this.pnlScroll.InsertControl(0, this.insertedMatchCtrl);
            }
        }

        /// <summary>
        /// Hides the match when no row is shown, when the row has no decoration or inserted match,
        /// or when the document is a read-only old version. The last test is reached only when a
        /// decoration exists, so tdoc is not null there.
        /// </summary>
        private void showInsertedMatch()
        {
            RowDecoration decoration = null;
            if(this.tdoc != null && this.rowIX != -1)
            {
                decoration = this.tdoc.Accessor[this.rowIX].Decoration;
            }
            if(decoration == null || decoration.InsertedMatch == null || tdoc.Accessor.IsReadOnlyOldVersion)
            {
                this.hideInsertedMatchControl();
                return;
            }
            showInsertedMatchControl();
            insertedMatchCtrl.SetDisplayData(decoration.InsertedMatch);
        }

        /// <summary>
        /// Rebuilds the QA section. Errors come first and are marked as errors; warnings follow,
        /// each marked ignored when its fingerprint is in the row's ignored list.
        /// </summary>
        private void showQAWarnings()
        {
            int warningCounter = 0;
            int errorCounter = 0;
            RowDecoration dec = null;
            if (this.tdoc != null && this.rowIX != -1)
            {
                dec = this.tdoc.Accessor[this.rowIX].Decoration;
                warningCounter = dec.WarningCount;
                errorCounter = dec.ErrorCount;
            }

            if (warningCounter + errorCounter == 0)
            {
                // remove all associated controls
                if (this.pnlScroll.Controls.Contains(this.lblQATitle))
                {
                    this.pnlScroll.Controls.Remove(this.lblQATitle);
                }
                // Matching controls are collected first and removed afterwards, since removing
                // from Controls while iterating over it would change the collection under the
                // loop.
                List<Control> controlsToDispose = new List<Control>();
                foreach (Control c in this.pnlScroll.Controls)
                {
                    if (c is OneQAWarningControl)
                    {
                        controlsToDispose.Add(c);
                    }
                }
                foreach (Control c in controlsToDispose)
                {
                    this.pnlScroll.Controls.Remove(c);
                    c.Dispose();
                }
                return;
            }
            if (!this.pnlScroll.Controls.Contains(this.lblQATitle))
            { // insert a header control after the last LQA control
                // Searches backwards for the last LQA error control and places the header just
                // after it; with no LQA control, the header goes after the inserted match.
                int insPos = -1;
                for (int i = this.pnlScroll.Controls.Count - 1; i >= 0; i--)
                {
                    if (pnlScroll.ControlAt(i) is OneLQAErrorControl)
                    {
						insPos = i + 1;
						break;
                    }
                }
                if (insPos == -1)
                { // insert after the inserted match
                    insPos = this.pnlScroll.IndexOfControl(insertedMatchCtrl) + 1;
                }
                if (insPos == -1)
                { // insert into the first position
                    insPos = 0;
                }
                this.pnlScroll.InsertControl(insPos, lblQATitle);
            }

			// A header below another control gets a larger top margin to set the sections apart;
			// at the top of the panel it keeps the normal margin.
			if (this.pnlScroll.IndexOfControl(lblQATitle) != 0)
			{
				lblQATitle.Margin = new Padding((int)(8 * dpiScaleX), (int)(16 * dpiScaleY), (int)(8 * dpiScaleX), 0);
			}
			else
			{
				lblQATitle.Margin = new Padding((int)(8 * dpiScaleX), (int)(8 * dpiScaleY), (int)(8 * dpiScaleX), 0);
			}

            // Item controls start right after the header; addOneQAWarningControl advances this
            // index as it fills or inserts each one.
            int i1 = this.pnlScroll.IndexOfControl(this.lblQATitle) + 1;

            foreach (SegmentCheckInfo sci in dec.Errors)
            {
                this.addOneQAWarningControl(ref i1, sci, false, true);
            }

            int[] ignoredWarningFingerprints = dec.IgnoredWarningFingerprints;
            foreach (SegmentCheckInfo sci in dec.Warnings)
            {
                bool wasIgnored = ignoredWarningFingerprints.Contains(sci.Fingerprint);
                this.addOneQAWarningControl(ref i1, sci, wasIgnored, false);
            }

            // Warning controls still following the last filled position are left over from a
            // longer earlier list; the scan stops at the first control of another kind. With five
            // old controls and three new entries, the last two are removed and disposed.
            List<OneQAWarningControl> remainingWarningControls = new List<OneQAWarningControl>();
            for (; i1 < this.pnlScroll.Controls.Count; i1++)
            {
                OneQAWarningControl warningControl = this.pnlScroll.ControlAt(i1) as OneQAWarningControl;
                if (warningControl == null)
                {
                    break;
                }
                remainingWarningControls.Add(warningControl);
            }
            foreach (OneQAWarningControl c in remainingWarningControls)
            {
                this.pnlScroll.Controls.Remove(c);
                c.Dispose();
            }
        }

        /// <summary>
        /// Reuses the warning control at position i when there is one, and otherwise inserts a new
        /// one there. It then advances i and fills the control with the entry.
        /// </summary>
        private void addOneQAWarningControl(ref int i, SegmentCheckInfo sci, bool ignored, bool error)
        {
            OneQAWarningControl ctrl = null;
            if (i < this.pnlScroll.Controls.Count && this.pnlScroll.ControlAt(i) is OneQAWarningControl)
            {
                ctrl = this.pnlScroll.ControlAt(i) as OneQAWarningControl;
            }
            else
            {
                ctrl = new OneQAWarningControl();
                ctrl.MouseEnter += this.onMouseEnter;
                ctrl.MouseLeave += this.onMouseLeave;
                // New item controls get fixed 8 pixel side margins and no vertical margin.
                ctrl.Margin = new Padding(8, 0, 8, 0);
                this.pnlScroll.InsertControl(i, ctrl);
            }
            ++i;
            ctrl.SetDisplayData(this.tdoc, this.rowIX, sci, ignored, error);
        }

        /// <summary>
        /// Rebuilds the LQA section the same way as the QA section. When the row has no LQA errors,
        /// it removes the header and the items. Otherwise it makes sure the header is present,
        /// fills one control per error and drops the surplus.
        /// </summary>
        private void showLQAErrors()
        {
            int errorCounter = 0;
            RowDecoration dec = null;
            if (this.tdoc != null && this.rowIX != -1)
            {
                dec = this.tdoc.Accessor[this.rowIX].Decoration;
                errorCounter = dec.LQAErrors.Count;
            }

            if (errorCounter == 0)
            {
                // remove all associated controls
                if (this.pnlScroll.Controls.Contains(this.lblLQATitle))
                {
                    this.pnlScroll.Controls.Remove(this.lblLQATitle);
                }
                List<Control> controlsToDispose = new List<Control>();
                foreach (Control c in this.pnlScroll.Controls)
                {
                    if (c is OneLQAErrorControl)
                    {
                        controlsToDispose.Add(c);
                    }
                }
                foreach (Control c in controlsToDispose)
                {
                    this.pnlScroll.Controls.Remove(c);
                    c.Dispose();
                }
                return;
            }
            // The header goes just after the inserted match when the panel holds it, and at the
            // top otherwise.
            if (!this.pnlScroll.Controls.Contains(this.lblLQATitle))
            { // always insert after the InsertedMatch
                int insPos = this.pnlScroll.IndexOfControl(this.insertedMatchCtrl);
                if (insPos == -1)
                {
                    insPos = 0;
                }
                else
                {
                    insPos++;
                }
                this.pnlScroll.InsertControl(insPos, this.lblLQATitle);
            }

			// Same spacing rule as the QA header: a top margin of 16 below another control, and 8
			// at the top of the panel.
			if (this.pnlScroll.IndexOfControl(lblLQATitle) != 0)
			{
				lblLQATitle.Margin = new Padding((int)(8), 16, (int)(8), 0);
			}
			else
			{
				lblLQATitle.Margin = new Padding((int)(8), 8, (int)(8), 0);
			}

            int i1 = this.pnlScroll.IndexOfControl(this.lblLQATitle) + 1;

            foreach (LQAErrorInfo eInfo in dec.LQAErrors)
            {
                this.addOneLQAErrorControl(ref i1, eInfo);
            }

            List<OneLQAErrorControl> remainingLQAControls = new List<OneLQAErrorControl>();
            for (; i1 < this.pnlScroll.Controls.Count; i1++)
            {
                OneLQAErrorControl leCtrl = this.pnlScroll.ControlAt(i1) as OneLQAErrorControl;
                if (leCtrl == null)
                {
                    break;
                }
                remainingLQAControls.Add(leCtrl);
            }
            foreach (OneLQAErrorControl c in remainingLQAControls)
            {
                this.pnlScroll.Controls.Remove(c);
                c.Dispose();
            }
        }

        /// <summary>
        /// Same reuse-or-insert step as for QA controls; a new control is filled before it is
        /// inserted.
        /// </summary>
        private void addOneLQAErrorControl(ref int i, LQAErrorInfo ei)
        {
            OneLQAErrorControl ctrl = null;
            if (i < this.pnlScroll.Controls.Count && this.pnlScroll.ControlAt(i) is OneLQAErrorControl)
            {
                ctrl = this.pnlScroll.ControlAt(i) as OneLQAErrorControl;
                ctrl.SetDisplayData(this.tdoc, this.rowIX, ei);
                ++i;
                return;
            }

            // The new control gets doUpdateView as a callback, so it can have the whole view
            // rebuilt.
            ctrl = new OneLQAErrorControl(new SimpleDelegate(doUpdateView));
            ctrl.MouseEnter += this.onMouseEnter;
            ctrl.MouseLeave += this.onMouseLeave;
            ctrl.Margin = new Padding(8, 0, 8, 0);
            ctrl.SetDisplayData(this.tdoc, this.rowIX, ei);
            this.pnlScroll.InsertControl(i, ctrl);
            ++i;
        }

        private void updateLQAGrid()
        {
        }

        #endregion
        #region event handlers
        private void onCtrlClick(object sender, EventArgs e)
        {
            this.pnlScroll.Focus();
        }

        /// <summary>
        /// Forwards a child's enter as this control's own MouseEnter. Raising it calls this handler
        /// again with this control as sender, and the first check ends that call.
        /// </summary>
        private void onMouseEnter(object sender, EventArgs e)
        {
            if (sender == this)
            {
                return;
            }
            this.OnMouseEnter(null);
        }

        /// <summary>
        /// Forwards a child's leave only when the cursor has really left this control. Location is
        /// relative to the parent, so the parent converts it to screen coordinates, and the check
        /// uses the size of the control's bounds. Moving from one child to another inside the
        /// control raises nothing, and without a parent nothing is raised.
        /// </summary>
        private void onMouseLeave(object sender, EventArgs e)
        {
            if(this.Parent == null)
            {
                return;
            }
            if (sender == this)
            {
                return;
            }
            Point cp = this.Parent.PointToScreen(this.Location);
            Rectangle r = new Rectangle(cp, new Size(this.Bounds.Width, this.Bounds.Height));
            if (r.Contains(Cursor.Position))
            {
                return;
            }
            this.OnMouseLeave(null);
        }

        /// <summary>
        /// Re-raises the inserted match control's toggle event with this control as sender.
        /// </summary>
        private void insertedMatchCtrl_ToggleMinorVersionTracking(object sender, EventArgs e)
        {
            if (this.ToggleMinorVersionTracking != null)
            {
                this.ToggleMinorVersionTracking(this, null);
            }
        }
        #endregion
        #region designer
        private IContainer components = null;
        private VerticalScrollPanel pnlScroll;

        /// <summary>
        /// Designer layout: the scroll panel fills the control and holds all the section controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlScroll = new VerticalScrollPanel();
            this.SuspendLayout();
            // 
            // pnlScroll
            // 
            this.pnlScroll.AutoScroll = true;
            this.pnlScroll.BackColor = SystemColors.Window;
            this.pnlScroll.Dock = DockStyle.Fill;
            this.pnlScroll.Location = new Point(0, 0);
            this.pnlScroll.Name = "pnlScroll";
            this.pnlScroll.Size = new Size(600, 320);
            this.pnlScroll.TabIndex = 0;
            // 
            // RowReviewControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.pnlScroll);
            this.Name = "RowReviewControl";
            this.Size = new Size(600, 320);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
