/*
 * Holds up to three labels a NotificationBar shows: a link label, a bold label and a regular
 * label. Each label is created only when its text or link handler is first assigned, so
 * NotificationBar sees null for the others and skips them. The getters of the text properties read
 * the label directly and so require that text to have been assigned first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Controls.NotificationBar
{
    public class NotificationText
    {
        #region variables
        private Label boldLabel;
        private Label regularLabel;
        private LinkLabelEx linkLabel;
        #endregion variables

        #region properties
        public Label BoldLabel
        {
            get { return boldLabel; }
        }

        public LinkLabelEx LinkLabel
        {
            get { return linkLabel; }
        }

        public Label RegularLabel
        {
            get { return regularLabel; }
        }

        public string BoldText
        {
            get { return boldLabel.Text; }

            set
            {
                // Null drops the current label and a fresh one is created, so after any assignment
                // the label exists.
                if (value == null)
                    boldLabel = null;

                if (boldLabel == null)
					createBoldLabel();

                boldLabel.Text = value;
            }
        }

        public Action LinkClickHandler
        {
            set
            {
                if (linkLabel == null)
					createLinkLabel();

                // Each non-null assignment adds one more handler and earlier ones stay attached; a
                // null value adds none but still creates the label.
                if (value != null)
                    linkLabel.Click += (sender, e) =>
                    {
                        value.Invoke();
                    };
            }
        }

        public string LinkedText
        {
            get { return linkLabel.Text; }

            set
            {
                // Replacing the label here also discards click handlers attached through
                // LinkClickHandler.
                if (value == null)
                    linkLabel = null;

                if (linkLabel == null)
					createLinkLabel();

                linkLabel.Text = value;
            }
        }

        public string RegularText
        {
            get { return regularLabel.Text; }

            set
            {
                if (value == null)
                    regularLabel = null;

                if (regularLabel == null)
					createRegularLabel();

                regularLabel.Text = value;
            }
        }
        #endregion properties

        #region constructor
        public NotificationText()
        {
        }
        #endregion constructor

        #region private methods
        private void createBoldLabel()
        {
            boldLabel = new Label();
			// The bold font keeps the family and size of the label's default font.
			boldLabel.Font = new Font(
                boldLabel.Font.FontFamily, boldLabel.Font.Size, FontStyle.Bold
            );
            // AutoSize gives the label the width NotificationBar uses for spacing, and the
            // transparent background lets the bar's fill show through.
            boldLabel.AutoSize = true;
            boldLabel.BackColor = Color.Transparent;
        }

        private void createLinkLabel()
        {
            linkLabel = new LinkLabelEx();
            linkLabel.AutoSize = true;
            linkLabel.BackColor = Color.Transparent;
        }

        private void createRegularLabel()
        {
            regularLabel = new Label();
            regularLabel.AutoSize = true;
            regularLabel.BackColor = Color.Transparent;
        }
        #endregion private methods
    }
}
