/*
 * Exposes the header's warning-icon visibility and title text as properties that read and write
 * the picture box and label built in InitializeComponent.
 */
using System.Windows.Forms;

namespace RentaZo.LicenseChecker
{
    public partial class HeaderControl : UserControl
    {
        public HeaderControl()
        {
            InitializeComponent();
        }

        
        public bool ShowWarningIcon
        {
            get
            {
                return pbWarning.Visible;
            }
            set
            {
                pbWarning.Visible = value;
            }
        }

        public string Title
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }
    }
}
