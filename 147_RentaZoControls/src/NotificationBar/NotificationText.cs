using System;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils.GUI.CommonControls;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Controls.NotificationBar
{
    /// <summary>
    /// Holds up to three labels. NotificationBar adds and positions whichever are non-null at the
    /// moment this object is assigned to it.
    /// </summary>
    public class NotificationText
    {
        #region Private Fields

        private Label boldLabel;
        private Label regularLabel;
        private LinkLabelEx linkLabel;

        #endregion

        #region Public Readonly Properties
        
        /// <summary>
        /// Bold notification label.
        /// </summary>
        public Label BoldLabel { get { return boldLabel; } }

        /// <summary>
        /// Linked notification label.
        /// </summary>
        public LinkLabelEx LinkLabel { get { return linkLabel; } }

        /// <summary>
        /// Simple notification label.
        /// </summary>
        public Label RegularLabel { get { return regularLabel; } }

        #endregion

        #region Public Properties

        /// <summary>
        /// Set bold notification. If null, the bold label is recreated.
        /// </summary>
        public string BoldText
        {
            get { return boldLabel.Text; }
            set
            {
                // Null discards the old label and builds a new one with no text, so the label
                // object is replaced. A bar that already shows the old label keeps showing it.
                if (value == null)
                    boldLabel = null;
                if (boldLabel == null)
                    createBoldLabel();
                boldLabel.Text = value;
            }
        }

        /// <summary>
        /// Set linked notification.
        /// </summary>
        public Action LinkClickHandler
        {
            set
            {
                // Setting a handler before any text creates the link label, so the label takes
                // part in the bar's layout even without text.
                if (linkLabel == null)
                    createLinkLabel();
                // Each assignment adds another click handler. Earlier handlers stay on the label
                // until LinkedText is set to null, which replaces the label.
                if (value != null)
                    linkLabel.Click += (sender, e) => value();
            }
        }

        /// <summary>
        /// Set linked notification. If null, the linked label is recreated.
        /// </summary>
        public string LinkedText
        {
            get { return linkLabel.Text; }
            set
            {
                // Same replace-on-null rule as BoldText; click handlers attached to the old link
                // label are lost.
                if (value == null)
                    linkLabel = null;
                if (linkLabel == null)
                    createLinkLabel();
                linkLabel.Text = value;
            }
        }

        /// <summary>
        /// Set simple notification. If null, the simple label is recreated.
        /// </summary>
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

        #endregion

        /// <summary>
        /// NotificationText constructor
        /// </summary>
        public NotificationText() { }

        /// <summary>
        /// Создает лейбл для фрагмента текста, выделенного жирным.
        /// </summary>
        private void createBoldLabel()
        {
            boldLabel = new Label();
            // Copies the family and size from the default label font and changes only the style to
            // bold.
            boldLabel.Font = new Font(boldLabel.Font.FontFamily, boldLabel.Font.Size, FontStyle.Bold);
            boldLabel.AutoSize = true;
            boldLabel.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Создает лейбл для ссылки(linked notification).
        /// </summary>
        private void createLinkLabel()
        {
            linkLabel = new LinkLabelEx();
            linkLabel.AutoSize = true;
            // Transparent, so the bar's painted background shows through.
            linkLabel.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Создает лейбл для обычного текста.
        /// </summary>
        private void createRegularLabel()
        {
            regularLabel = new Label();
            regularLabel.AutoSize = true;
            regularLabel.BackColor = Color.Transparent;
        }
    }
}
