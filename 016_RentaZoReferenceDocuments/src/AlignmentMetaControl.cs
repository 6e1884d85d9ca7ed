/*
 * A WinForms panel for an aligned document's metadata: an edit button, a comma-separated keywords
 * box with an Apply link, and an "Alignment is finished" checkbox. Clicking any of these raises
 * one of three public handler fields, with the control as sender, so the owner reads Keywords,
 * Description or DocumentIsFinished when it reacts. Control positions are recomputed by doLayout
 * on load, on resize, and whenever edit mode or the edit button's visibility changes. OnPaint adds
 * a divider along the bottom edge.
 */
namespace RentaZo.ReferenceDocuments
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using RentaZo.Common;
    using RentaZo.Common.Localizer;

    /// <summary>
    /// The meta data editor panel for aligned documents
    /// </summary>
    [RentaZoLocalized]
    public partial class AlignmentMetaControl : UserControl
    {
        #region instance vars
        /// <summary>
        /// Only chooses the edit button's caption in doLayout; it changes through
        /// DocumentInEditMode.
        /// </summary>
        private bool inEditMode;
        #endregion

        #region events
        /// <summary>
        /// These are public delegate fields, not events, so subscribers attach with += and each one
        /// is invoked only when not null.
        /// </summary>
        public EventHandler EditClicked;
        public EventHandler KeywordsApplyClicked;
        public EventHandler FinishedCheckedChanged;
        #endregion

        #region constructor
        public AlignmentMetaControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }
        #endregion

        #region public props
        [Category("Appearance")]
        [Description("Show edit button or not")]
        public bool EditButtonVisible
        {
            get
            {
                return this.btnEdit.Visible;
            }

            set
            {
                this.btnEdit.Visible = value;
                // Re-layout is needed because hiding the button moves the keywords label from just
                // right of the button to x = 8.
                this.doLayout();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DocumentInEditMode
        {
            get
            {
                return this.inEditMode;
            }

            set
            {
                this.inEditMode = value;
                this.doLayout();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DocumentIsFinished
        {
            get
            {
                return this.cbAlignmentFinished.Checked;
            }

            set
            {
                // WinForms raises CheckedChanged when the value actually changes, so setting this
                // from code also fires FinishedCheckedChanged.
                this.cbAlignmentFinished.Checked = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> Keywords
        {
            get
            {
                // Entries are trimmed, so spaces around commas are dropped. Empty entries are
                // skipped, so an empty field gives an empty list.
                string[] xx = this.txtKeywords.Text.Split(new char[] { ',' });
                List<string> keywords = new List<string>();
                foreach (string s in xx)
                {
                    string t = s.Trim();
                    if (t.Length > 0)
                    {
                        keywords.Add(t);
                    }
                }

                return keywords;
            }

            // Joins with ", ", so ["a", "b"] becomes "a, b" and reads back as the same list; blank
            // entries, padding and entries containing commas do not survive the round trip.
            set
            {
                string xx = string.Empty;
                bool first = true;

                foreach (string s in value)
                {
                    if (!first)
                    {
                        xx += ", ";
                    }

                    xx += s;
                    first = false;
                }

                this.txtKeywords.Text = xx;
            }
        }

        /// <summary>
        /// The document's description (written from its callers: 158's AlignmentControlEx sets it on attach and hands it
        /// back with the keywords on Apply). This panel shows no description field, so the value is kept as set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Description { get; set; }
        #endregion

        #region private methods
        /// <summary>
        /// Worked example with the designer sizes (width 550, link 88, button right edge 148): the
        /// link goes to 458, the label spans 156 to 252, the text box starts at 256 and is 198
        /// wide, and the line is 542 wide.
        /// </summary>
        private void doLayout()
        {
            if (this.inEditMode)
            {
                this.btnEdit.Text = RentaZoResourceManager.Instance.GetString("CorpusDocumentEditor.TopPanel.EndEditing");
            }
            else
            {
                this.btnEdit.Text = RentaZoResourceManager.Instance.GetString("CorpusDocumentEditor.TopPanel.StartEditing");
            }

            
            // Keeps the Apply link against the right edge with a 4-pixel margin, so the text box
            // absorbs any change in width.
            this.lnkApplyKeywords.Left = this.Width - this.lnkApplyKeywords.Width - 4;

            if (this.btnEdit.Visible)
            {
                this.lblKeywords.Left = this.btnEdit.Right + 8;
            }
            else
            {
                this.lblKeywords.Left = 8;
            }

            this.txtKeywords.Left = this.lblKeywords.Right + 4;
            this.txtKeywords.Width = this.lnkApplyKeywords.Left - this.txtKeywords.Left - 4;
            this.hl.Width = this.Width - this.hl.Left - 4;
            // Fits the checkbox to its current, possibly localized, text.
            this.cbAlignmentFinished.Width = this.cbAlignmentFinished.PreferredSize.Width;
        }
        #endregion

        #region overrides
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.doLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Laying out again at load applies the edit-mode caption and the actual width before
            // the control is first shown.
            this.doLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            using (Pen pDivider = new Pen(Color.FromArgb(175, 190, 205)))
            {
                // Pixel coordinates start at zero, so Height - 1 is the bottom row and the line
                // spans the full width.
                g.DrawLine(pDivider, 0, this.Height - 1, this.Width - 1, this.Height - 1);
            }
        }
        #endregion

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (this.EditClicked != null)
            {
                this.EditClicked.Invoke(this, e);
            }
        }

        private void lnkApplyKeywords_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.KeywordsApplyClicked != null)
            {
                // The link's LinkLabelLinkClickedEventArgs are passed on as plain EventArgs.
                this.KeywordsApplyClicked.Invoke(this, e);
            }
        }

        private void cbAlignmentFinished_CheckedChanged(object sender, EventArgs e)
        {
            if (this.FinishedCheckedChanged != null)
            {
                this.FinishedCheckedChanged.Invoke(this, e);
            }
        }
    }
}
