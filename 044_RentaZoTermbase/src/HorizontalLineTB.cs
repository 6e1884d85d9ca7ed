/*
 * Draws a two-pixel etched horizontal divider: a dark system-colour line on the top pixel row and
 * a highlight line on the row below, painted with two pens made once in the constructor and
 * released when the control is disposed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Termbase
{
    public class HorizontalLineTB : UserControl
    {
        private Pen penDark;
        private Pen penLight;
        private System.ComponentModel.Container components;

        public HorizontalLineTB()
		{
            this.Height = 2;
            // InitializeComponent then sets Size to 100 by 2, so the height stays two rows,
            // matching the two painted lines.
            InitializeComponent();

            // The pens keep the system colours read at construction and are never rebuilt here.
            penDark = new Pen(SystemColors.ControlDark);
            penLight = new Pen(SystemColors.ControlLightLight);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                    components.Dispose();
                if (penDark != null)
                    penDark.Dispose();
                if (penLight != null)
                    penLight.Dispose();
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
            this.Name = "HorizontalLineTB";
            this.Size = new System.Drawing.Size(100, 2);
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Both lines span the full current Width; if the control is made taller, rows below
            // y=1 are not drawn by this method.
            g.DrawLine(penDark, new Point(0, 0), new Point(Width, 0));
            g.DrawLine(penLight, new Point(0, 1), new Point(Width, 1));
        }

    }
}
