/*
 * Shows a status bar label's ToolTipText in its own ToolTip, placed above the mouse and drawn on
 * the label's parent, because a ToolStripItem is not a Control. The ToolTip is added to
 * components, so disposing the label also disposes the ToolTip.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
    public class ToolStripStatusLabelEx : ToolStripStatusLabel
    {
        public ToolStripStatusLabelEx()
        {
            this.InitializeComponent();
            this.components.Add(this.toolTip);
        }

        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();


        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        protected override void OnMouseHover(System.EventArgs e)
        {
            // With no tooltip text, the base hover handling runs instead.
            if (this.ToolTipText == null)
            {
                base.OnMouseHover(e);
                return;
            }

            // The 10-pixel base plus one status font line per text line raises the tip clear of
            // the cursor. Example: "a\nb" counts 1 newline, so 2 lines; with a line height of 13
            // the tip is placed 36 pixels above the mouse.
            float height = 10;

            //extra gap needed under the text, for the mouse
            height += SystemFonts.StatusFont.GetHeight() * (1 + TextTools.CountOccurencesOfChar(this.ToolTipText, '\n'));

            Point p = new Point(Control.MousePosition.X, Control.MousePosition.Y - (int)height);
            // ToolTip.Show takes coordinates relative to its window, so the screen point is
            // converted to Parent client coordinates.
            p = this.Parent.PointToClient(p);
            toolTip.Show(this.ToolTipText, this.Parent, p);
        }

        /// <summary>
        /// Hides the tip on the same parent it was shown on.
        /// </summary>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            toolTip.Hide(Parent);
            base.OnMouseLeave(e);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
