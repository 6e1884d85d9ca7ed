/*
 * Provides a horizontal notification strip, 30 pixels high and anchored across the top of its
 * parent, that paints an opaque background and lays out a NotificationText followed by
 * NotificationButton buttons. Assigning NotificationText places its link, bold and regular labels
 * left to right from a 20-pixel margin, vertically centred, and records where the text ends.
 * updateButtons then places the buttons from that point. Both setters remove the previous controls
 * first and re-run the button layout, so either may be assigned first. Positions are computed only
 * when a property is set, so a later Height change does not move them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.NotificationBar
{
    [NonLocalized]
    public class NotificationBar : UserControl
    {
        #region variables
        /// <summary>
        /// Left margin where text layout restarts on each NotificationText assignment.
        /// </summary>
        private int textInitialLocationX = 20;
        private NotificationButton[] buttons;
        private NotificationText text;
        /// <summary>
        /// X just past the last placed label; buttons start 20 pixels after it.
        /// </summary>
        private int textLocationX;
        IContainer components;
        #endregion variables

        #region properties
        public NotificationButton[] Buttons
        {
            set
            {
                // Null or empty input is ignored and keeps the current buttons.
                if (value == null || value.Length == 0)
                    return;

                if (buttons != null)
                {
                    foreach (NotificationButton oldButton in buttons)
                        Controls.Remove(oldButton.Button);
                }

                buttons = value;
                updateButtons();
            }
        }

        public NotificationText NotificationText
        {
            set
            {
                if (value == null)
                    return;

                if (text != null)
                {
                    Controls.Remove(text.LinkLabel);
                    Controls.Remove(text.BoldLabel);
                    Controls.Remove(text.RegularLabel);
                }

                text = value;
                // Trace: a link of width 60 sits at 20, so bold starts at 84; bold of width 50
                // puts regular at 138; regular of width 100 leaves textLocationX at 243, so
                // buttons begin at 263.
                textLocationX = textInitialLocationX;
                if (text.LinkLabel != null)
                {
                    Controls.Add(text.LinkLabel);
                    text.LinkLabel.Location = new Point(
                        textLocationX,
                        (Height - text.LinkLabel.Height) / 2
                    );
                    textLocationX += text.LinkLabel.Width + 4;
                }

                if (text.BoldLabel != null)
                {
                    Controls.Add(text.BoldLabel);
                    text.BoldLabel.Location = new Point(
                        textLocationX,
                        (Height - text.BoldLabel.Height) / 2
                    );
                    textLocationX += text.BoldLabel.Width + 4;
                }
                if (text.RegularLabel != null)
                {
                    Controls.Add(text.RegularLabel);
                    text.RegularLabel.Location = new Point(
                        textLocationX,
                        (Height - text.RegularLabel.Height) / 2
                    );
                    textLocationX += text.RegularLabel.Width + 5;
                }

                // Buttons move to follow the new text width.
                updateButtons();
            }
        }
        #endregion properties

        #region constructor
        public NotificationBar()
        {
            InitializeComponent();
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AutoSize = true;
            Height = 30;
            textLocationX = textInitialLocationX;
        }
        #endregion constructor

        #region overrides
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The brush is disposed right after filling the client area on each paint.
            SolidBrush sb = new SolidBrush(Color.FromArgb(0xff, 0xff, 0xe5, 0x99));

            e.Graphics.FillRectangle(sb, ClientRectangle);
            sb.Dispose();
        }
        #endregion overrides

        #region private methods
        private void updateButtons()
        {
            if (buttons == null)
                return;

            int buttonX = textLocationX + 20;
            // With Height 30 buttons are 21 high at y 4, integer division dropping the half pixel;
            // they sit 10 pixels apart.
            int buttonHeight = (int)(Height * 0.7);
            int buttonY = (Height - buttonHeight) / 2;
            for (int i = 0; i < buttons.Length; i++)
            {
                Controls.Add(buttons[i].Button);
                buttons[i].Button.Location = new Point(buttonX, buttonY);
                buttons[i].Button.Height = buttonHeight;
                buttonX += buttons[i].Button.Width + 10;
            }
        }
        #endregion private methods

        #region Dispose & Other Auto-Generated Stuff
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls are released by
            // base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion Dispose & Other Auto-Generated Stuff
    }
}
