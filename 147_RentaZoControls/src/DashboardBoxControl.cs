/*
 * A captioned box: a tiled header strip with a bold caption and an optional checkbox sits above a
 * content panel that holds one control filling it. Text and the HeaderCheckbox properties forward
 * to the header's label and checkbox, and checkbox changes are raised again as
 * HeaderCheckboxCheckedChanged with the box as sender. Every resize recomputes the layout, and
 * OnPaint draws the content panel's border from the panel's current bounds, so the drawing follows
 * whatever OnSizeChanged last set. The box owns the hosted control and disposes it along with
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace RentaZo.Controls
{
    public partial class DashboardBoxControl : UserControl
    {
        public DashboardBoxControl()
        {
            InitializeComponent();
            // The designer code does not wire this event, so the subscription is made here, after
            // InitializeComponent has created the checkbox.
            this.cbHeader.CheckedChanged += new EventHandler(cbHeader_CheckedChanged);
        }

        /// <summary>
        /// Backing field for Text. OnLoad copies it into the label again, so a caption set before
        /// load survives the load-time restyling.
        /// </summary>
        private string text;
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Header text")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return text; }
            set { 
                // The chained assignment stores the value in both the field and the label;
                // base.Text is never set.
                text = lblHeader.Text = value; 
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        [Description("Checkbox in header visible or not")]
        [Browsable(true)]
        public bool HeaderCheckboxVisible
        {
            get { return cbHeader.Visible; }
            set { cbHeader.Visible = value; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Text shown in the header checkbox")]
        public string HeaderCheckboxText
        {
            get { return cbHeader.Text; }
            set { cbHeader.Text = value; }
        }

        /// <summary>
        /// Runtime state only, so it is hidden from the property grid and not serialized.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HeaderCheckboxChecked
        {
            get { return cbHeader.Checked; }
            set { cbHeader.Checked = value; }
        }

        /// <summary>
        /// The add and remove accessors forward to this field so that cbHeader_CheckedChanged can
        /// invoke the subscribers.
        /// </summary>
        private EventHandler headerCheckboxCheckedChanged;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler HeaderCheckboxCheckedChanged
        {
            add { headerCheckboxCheckedChanged += value; }
            remove { headerCheckboxCheckedChanged -= value; }
        }

        private Control hostedControl;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Control HostedControl
        {
            get { return hostedControl; }
            set
            {
                // Only one hosted control is accepted: assigning a second non-null control throws,
                // while assigning null just clears the field.
                if (hostedControl != null && value != null)
                {
                    throw new InvalidOperationException("Hosted control has already been set");
                }
                hostedControl = value;
                if (hostedControl != null)
                {
                    // Docked to fill, it takes the panel's area inside its padding of 8, 2, 8, 2.
                    pnlContent.Controls.Add(hostedControl);
                    hostedControl.Dock = DockStyle.Fill;
                }
            }
        }

        /// <summary>
        /// Besides the designer components, this also removes and disposes the hosted control, so
        /// the box owns it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (hostedControl != null)
                {
                    pnlContent.Controls.Remove(hostedControl);
                    hostedControl.Dispose();
                    hostedControl = null;
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lblHeader.ForeColor = Color.FromArgb(240, 240, 240);
            // Replaces the designer's solid label colour so that the tiled header background shows
            // through the caption.
            lblHeader.BackColor = Color.Transparent;
            lblHeader.Text = text;
            cbHeader.ForeColor = Color.FromArgb(240, 240, 240);
            cbHeader.BackColor = Color.Transparent;
            // Sizing the checkbox to fit its text matters because OnSizeChanged right-aligns it by
            // its width.
            cbHeader.Size = cbHeader.PreferredSize;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // For the default 500x252 size with a 24-pixel header, the panel is placed at (1, 28)
            // with size 492x220.
            pnlContent.Location = new Point(1, pnlHead.Bottom + 4);
            pnlContent.Size = new Size(this.Width - 8, this.Height - pnlContent.Top - 4);
            lblHeader.Location = new Point(pbHeadLeft.Right, 2);
            // The label spans the gap between the end images: 500 - 6 - 12 = 482 wide and 24 - 2 =
            // 22 high.
            lblHeader.Size = new Size(pnlHead.Width - pbHeadLeft.Width - pbHeadRight.Width, pnlHead.Height - lblHeader.Top);
            // With pbHeadRight.Left at 488, the checkbox's right edge lands at 484, four pixels
            // before the right image.
            cbHeader.Location = new Point(pbHeadRight.Left - cbHeader.Width - 4, 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The light pen draws the top and left edges, one pixel outside the panel.
            using (Pen p = new Pen(Color.FromArgb(150, 160, 195)))
            {
                g.DrawLine(p, pnlContent.Left - 1, pnlContent.Top - 1, pnlContent.Right, pnlContent.Top - 1);
                g.DrawLine(p, pnlContent.Left - 1, pnlContent.Top - 1, pnlContent.Left - 1, pnlContent.Bottom - 1);
            }
            // The darker pen draws two-pixel right and bottom edges, which give a raised look.
            using (Pen p = new Pen(Color.FromArgb(100, 130, 155)))
            {
                g.DrawLine(p, pnlContent.Right, pnlContent.Top - 1, pnlContent.Right, pnlContent.Bottom + 1);
                g.DrawLine(p, pnlContent.Right + 1, pnlContent.Top - 1, pnlContent.Right + 1, pnlContent.Bottom + 1);
                g.DrawLine(p, pnlContent.Left - 1, pnlContent.Bottom, pnlContent.Right, pnlContent.Bottom);
                g.DrawLine(p, pnlContent.Left - 1, pnlContent.Bottom + 1, pnlContent.Right, pnlContent.Bottom + 1);
            }
            using (Pen p = new Pen(Color.FromArgb(192, 204, 219)))
            {
                g.DrawLine(p, pnlContent.Right + 2, pnlContent.Top - 1, pnlContent.Right + 2, pnlContent.Bottom + 1);
            }
        }


        private void cbHeader_CheckedChanged(object sender, EventArgs e)
        {
            // The null check covers the case with no subscribers; the sender becomes this box
            // rather than the inner checkbox.
            if (headerCheckboxCheckedChanged != null)
                headerCheckboxCheckedChanged(this, e);
        }

    }
}
