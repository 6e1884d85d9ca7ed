/*
 * Hosts a read-only alignment grid for reviewing a monolingual document, with a top gradient strip
 * holding an apply-review link and a bottom strip showing the original source segment of the
 * current row. The constructor builds the top strip. OnDocumentAttached builds the bottom strip
 * and its read-only edit box, so those controls exist only once a document is attached;
 * OnPanelSizeChanged then positions all of them. Entering a row looks up that row's RowID through
 * the data binder, asks the document for the matching original source segment and shows it.
 * Clicking the link passes the document to the application services to apply the review and close
 * the session.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Languages;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using Segment = RentaZo.CoreStructures.Segment;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// Alignment control for monolingual review: alignment commands are always enabled, the
    /// document is always reported as monolingual, and split and join are narrowed by the overrides
    /// below.
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    [System.ComponentModel.DesignerCategory("UserControl")]
    public class MRControl : AlignmentControlBase
    {
        /// <summary>
        /// Link in the top strip; its Click runs onApplyReview and is unsubscribed in Dispose.
        /// </summary>
        LinkLabelEx llApplyReview;

        Label lblSourceSegment;
        /// <summary>
        /// Read-only box for the active row's original source segment, created in
        /// OnDocumentAttached with the document's languages.
        /// </summary>
        IEditBox ebSourceSegment;
        Panel ebSrcSegmEditBPanel;

        GradientPanel grPanelTop;
        Panel panelBottom;

        public MRControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Custom InitializeComponent to fit the layout
        /// </summary>
        void InitializeComponent()
        {
            llApplyReview = new LinkLabelEx();
            llApplyReview.AutoSize = true;
            llApplyReview.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            llApplyReview.Text = RentaZoResourceManager.Instance.GetString("MRControl.ApplyReviewButton.Text");
            llApplyReview.Click += new EventHandler(onApplyReview);
            grPanelTop = new GradientPanel();
            grPanelTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grPanelTop.BackStartColor = Color.FromArgb(0xDF, 0xE4, 0xF0);
            grPanelTop.BackEndColor = Color.White;
            grPanelTop.Controls.Add(llApplyReview);
            grPanelTop.GradientMode = GradientPanel.GradientModes.Radial;
            grPanelTop.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            grPanelTop.Location = new System.Drawing.Point(0, 0);
            grPanelTop.Name = "grPanelTop";
            grPanelTop.Size = new System.Drawing.Size(this.panel.Size.Width, llApplyReview.Bottom + 8);
            grPanelTop.TabIndex = 0;

            this.panel.Controls.Add(grPanelTop);
        }

        /// <summary>
        /// The cast goes through object so it compiles whatever the static type of the base field
        /// is; it yields null with no document attached and throws InvalidCastException if the
        /// attached document is not a MonolingReviewDocument.
        /// </summary>
        public MonolingReviewDocument Document { get { return (MonolingReviewDocument)(object)this.document; } }

        protected override bool AlignmentCommandsAreEnabled()
        {
            return true;
        }

        protected override bool SplitAllowed(int rowIX)
        {
            // Splitting is offered only when exactly one row is selected and the base class
            // reports the row as a splittable position.
            return this.grid.SelectionLength == 1 && base.AtSplittablePosition(rowIX);
        }

        protected override bool JoinAllowed(int rowIX)
        {            
            // With no document attached, joining is always refused.
            if (Document != null)
            {

                // In the target column a join is allowed for any multi-row selection, or for a
                // single row that is not the last one; with 10 rows, row index 9 alone cannot be
                // joined.
                if (this.grid.ActiveColumn == SourceOrTarget.Target)
                {
                    return this.grid.SelectionLength > 1 ||
                           rowIX != (this.grid.RowCount - 1);
                }
                else
                {
                    // In the source column the grid works out the segment index range to join,
                    // around the single row or across the selection; the join needs at least two
                    // distinct segments and the document's own approval.
                    int firstSeg, lastSeg;
                    if (this.grid.SelectionLength < 2)
                        this.grid.GetJoinableSegmentIdxRange(rowIX, rowIX, out firstSeg, out lastSeg);
                    else
                        this.grid.GetJoinableSegmentIdxRangeForCurrentSelection(out firstSeg, out lastSeg);
                    return firstSeg != lastSeg &&
                            Document.JoinAllowed(firstSeg, lastSeg);
                }
            }
            return false;
        }

        protected override bool IsMonolingualDocument()
        {
            return true;
        }

        protected override void OnRowEnter(int oldRowNum)
        {
            base.OnRowEnter(oldRowNum);
            // Stays Guid.Empty when the active row has no segment on that side (index -1), and the
            // document is still queried with it.
            Guid rowGuid = Guid.Empty;
            // Only the source and target columns refresh the bottom box; ActiveRowNum -1 means
            // there is no active row.
            if (grid.ActiveColumn == SourceOrTarget.Source && grid.ActiveRowNum != -1)
            {
                if (this.dataBinder[grid.ActiveRowNum].SIx != -1)
                {
                    rowGuid = Document.Source[this.dataBinder[grid.ActiveRowNum].SIx].Meta.RowID;
                }

                Segment os = Document.GetOriginalSourceSegment(rowGuid).SourceSegment;
                setOriginalSourceSegment(os);
            }
            if (grid.ActiveColumn == SourceOrTarget.Target && grid.ActiveRowNum != -1)
            {
                if (this.dataBinder[grid.ActiveRowNum].TIx != -1)
                {
                    rowGuid = Document.Target[this.dataBinder[grid.ActiveRowNum].TIx].Meta.RowID;
                }
                Boolean translateLinkAvailable = false;
                // For target rows the document also needs to know whether the row's link is a
                // translate link; a row with no link (LIx -1) counts as not.
                if (this.dataBinder[grid.ActiveRowNum].LIx != -1)
                {
                    translateLinkAvailable = Document.Links[this.dataBinder[grid.ActiveRowNum].LIx].Type == AlignmentLinkType.TranslateLink;
                }
                 Segment os = Document.GetOriginalSourceSegmentForTarget(rowGuid, translateLinkAvailable).SourceSegment;
                setOriginalSourceSegment(os);
            }
        }

        /// <summary>
        /// Shows the segment or, for null, empty content, so the previous row's text never lingers.
        /// Both branches set the right-to-left flag from the document's target language being in
        /// the RTL list.
        /// </summary>
        private void setOriginalSourceSegment(Segment originalSourceSegment)
        {
            EditContent os;
            if (originalSourceSegment != null)
            {
                os = SegmentConverter.Segment2Content(originalSourceSegment, null);

                this.ebSourceSegment.SetContent(os, Language.RTLLanguages.Contains(new Language(Document.DocInfo.TargetLangCode)), false, false, false);
            }
            else
            {
                os = new EditContent("", null, null, null);
                this.ebSourceSegment.SetContent(os, Language.RTLLanguages.Contains(new Language(Document.DocInfo.TargetLangCode)), false, false, false);
            }
        }

        /// <summary>
        /// Relies on the bottom controls built in OnDocumentAttached. The bottom strip is a fixed
        /// 48 px placed 50 px above the client bottom, and the grid fills the gap above it. For
        /// example, with a client height of 600 the strip sits at y 550 and the grid runs from the
        /// link's bottom plus 8 down to 542.
        /// </summary>
        protected override void OnPanelSizeChanged(Object sender, EventArgs e)
        {
            this.SuspendLayout();
            int padding = 8;
            this.llApplyReview.Location = new Point(this.ClientRectangle.Width - this.llApplyReview.Width - 4, padding);
            this.grPanelTop.Size = new Size(this.panel.Size.Width, this.llApplyReview.Bottom + padding);
            this.panelBottom.Size = new Size(this.panel.Size.Width - 2, 48);
            this.panelBottom.Location = new Point(0, this.ClientRectangle.Height - 50);
            // Centres the label vertically; Math.Abs keeps the offset non-negative when the label
            // is taller than the strip.
            this.lblSourceSegment.Location = new Point(0, Math.Abs(this.panelBottom.Height - this.lblSourceSegment.Height) / 2);
            // The edit-box panel starts 8 px right of the label and 5 px down, and takes the rest
            // of the strip's width less 2 px.
            this.ebSrcSegmEditBPanel.Location = new Point(lblSourceSegment.Width + padding, 5);
            this.ebSrcSegmEditBPanel.Size = new Size(panelBottom.Width - lblSourceSegment.Width - padding - 2, panelBottom.Height - 5);
            (ebSourceSegment as System.Windows.Forms.Control).Invalidate();
            this.grid.Location = new Point(0, llApplyReview.Bottom + padding);
            this.grid.Size = new Size(this.panel.Width, panelBottom.Top - grid.Top - padding);
            
            this.ResumeLayout();
        }
        public override void UpdateView()
        {
            base.UpdateView();
        }

        /// <summary>
        /// Runs on attach because the edit box and its graphics provider need the document's
        /// language codes. It makes the grid read-only, adds the bottom strip to the panel and
        /// calls the base last.
        /// </summary>
        protected override void OnDocumentAttached()
        {
            this.grid.ReadOnly = true;
            this.panelBottom = new GradientPanel();
            panelBottom.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelBottom.Location = new System.Drawing.Point(0, this.grid.Location.Y + this.grid.Size.Height);
            panelBottom.Name = "grPanelBottom";
            // The first height is whatever lies below the grid, clamped to zero;
            // OnPanelSizeChanged later sets the fixed 48 px.
            int height = (this.ClientSize.Height - grid.Bottom);
            if (height < 0)
                height = 0;
            panelBottom.Size = new System.Drawing.Size(this.panel.Size.Width, height);
            panelBottom.TabIndex = 0;
            this.ebSrcSegmEditBPanel = new Panel();
            this.ebSrcSegmEditBPanel.BorderStyle = BorderStyle.Fixed3D;
            this.ebSourceSegment = EditBoxFactory.Create(new Language(Document.DocInfo.TargetLangCode), IMEStateHelper.GetCurrentIMEContext);
            this.ebSourceSegment.MaxHeight = 40;
            this.ebSourceSegment.Truncated = false;
            this.ebSourceSegment.XBorder = 1;
            this.ebSourceSegment.YBorder = 1;
            this.ebSourceSegment.ReadOnly = true;            
            this.ebSourceSegment.GraphicsProvider = TheGridGraphicsProvider.GetProvider(new Language(Document.DocInfo.SourceLangCode), new Language(Document.DocInfo.TargetLangCode), TheGridGraphicsProvider.Targets.SourceGrid);
            this.ebSourceSegment.AppearanceOptions = RentaZo.Controls.TranslationGridAppearance.Instance;
            this.ebSrcSegmEditBPanel.Controls.Add(this.ebSourceSegment as System.Windows.Forms.Control);
            this.ebSourceSegment.BGColor = EditBoxColors.FgColor;
            (this.ebSourceSegment as System.Windows.Forms.Control).Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSourceSegment = new System.Windows.Forms.Label();
            this.lblSourceSegment.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)| AnchorStyles.Left));
            this.lblSourceSegment.AutoSize = true;
            this.lblSourceSegment.BackColor = Color.FromArgb(0xf6, 0xf6, 0xf6);
            panelBottom.BackColor = Color.FromArgb(0xf6, 0xf6, 0xf6);
            this.lblSourceSegment.Location = new Point(0, (panelBottom.Height - lblSourceSegment.Height) / 2);
            this.lblSourceSegment.Name = "lblSourceSegment";
            this.lblSourceSegment.TabIndex = 1;
            this.lblSourceSegment.Text = RentaZoResourceManager.Instance.GetString("MRControl.SourceSegmentLable.Text");
            this.lblSourceSegment.TextAlign = ContentAlignment.MiddleCenter;
            panelBottom.Controls.Add(this.lblSourceSegment);
            panelBottom.Controls.Add(this.ebSrcSegmEditBPanel);
            panelBottom.BackColor = Color.FromArgb(0xf6, 0xf6, 0xf6);
            this.ebSrcSegmEditBPanel.Location = new Point(lblSourceSegment.Width + 8, 0);
            this.panel.Controls.Add(panelBottom);

            base.OnDocumentAttached();
        }

        protected override void Dispose(bool disposing)
        {
          if (disposing)
          {
            // Removing a new delegate instance works because delegates compare equal when their
            // target and method match.
            llApplyReview.Click -= new EventHandler(onApplyReview);
          }
          base.Dispose(disposing);
        }
        private void onApplyReview(object sender, EventArgs e)
        {
            // Applying the review and closing the session is left entirely to the application
            // services reached through the document's environment.
            this.Document.MREnvironment.AppServices.ApplyReviewAndCloseSession(this.Document);
        }
    }
}
