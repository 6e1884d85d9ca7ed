/*
 * A tab control that paints itself. It fills its client area with the parent's back color and
 * draws only the selected tab's text, centred in the header strip. Left clicks are discarded in
 * WndProc, so the mouse cannot pick tabs. Each selection change forces an immediate repaint so the
 * header shows the new page's title.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using RentaZo.ApplicationFramework;

namespace RentaZo.Controls
{
    public class TabControlEx : TabControl
    {
        private System.ComponentModel.Container components;

        private const int WM_LBUTTONDOWN = 0x201;

        public TabControlEx()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // UserPaint routes all drawing through OnPaint, and double buffering with painting in
            // WM_PAINT avoids flicker from the full-area fill.
            SetStyle(
                ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                true);

            BackColor = AppColors.CustomBackColor;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var r = ClientRectangle;

            // Parent.BackColor is read on every paint, so the control needs a parent by the time
            // it is drawn.
            using (var backBrush = new SolidBrush(Parent.BackColor))
            {
                e.Graphics.FillRectangle(backBrush, r);
            }

            // Height becomes the strip above the display area: with a 200 px client whose display
            // rectangle spans 26 to 196, it is 200 - 170 - (200 - 196) = 26.
            r.Height = ClientRectangle.Height - DisplayRectangle.Height - (ClientRectangle.Bottom - DisplayRectangle.Bottom);

            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                // SelectedIndex is -1 when there are no pages, and indexing TabPages with it would
                // throw.
                if (SelectedIndex != -1)
                {
                    using (var foreBrush = new SolidBrush(DefaultForeColor))
                    {
                        e.Graphics.DrawString(TabPages[SelectedIndex].Text, Font, foreBrush, r, sf);
                    }
                }
            }
        }

        /// <summary>
        /// Dropping WM_LBUTTONDOWN before the base handler stops mouse clicks from selecting tabs;
        /// every other message goes to the base control.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Suppress WM_LBUTTONDOWN messages.
            if (m.Msg != WM_LBUTTONDOWN)
            {
                try
                {
                    base.WndProc(ref m);
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Refresh repaints synchronously, so the header text follows the new selection at
            // once.
            this.Refresh();
        }
    }
}
