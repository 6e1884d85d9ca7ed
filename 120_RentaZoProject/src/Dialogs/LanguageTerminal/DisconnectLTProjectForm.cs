using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    /// <summary>
    /// Asks what happens to the Language Terminal project when a server project is disconnected
    /// from it: deleted there, or kept as cancelled or as closed (in no part of the first commit;
    /// written from its caller, the finance settings view).
    /// </summary>
    public class DisconnectLTProjectForm : Form
    {
        public enum LTProjectDisconnectOptions
        {
            Delete,
            KeepCancelled,
            KeepClosed
        }

        private RadioButton rbDelete;
        private RadioButton rbKeepCancelled;
        private RadioButton rbKeepClosed;
        private Button btnOk;
        private Button btnCancel;

        public DisconnectLTProjectForm()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// The chosen option; deleting the LT project is the default.
        /// </summary>
        public LTProjectDisconnectOptions SelectedLTDisconnectOption
        {
            get
            {
                if (rbKeepCancelled.Checked)
                    return LTProjectDisconnectOptions.KeepCancelled;
                if (rbKeepClosed.Checked)
                    return LTProjectDisconnectOptions.KeepClosed;
                return LTProjectDisconnectOptions.Delete;
            }
        }

        private void InitializeComponent()
        {
            rbDelete = new RadioButton();
            rbKeepCancelled = new RadioButton();
            rbKeepClosed = new RadioButton();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();
            rbDelete.AutoSize = true;
            rbDelete.Checked = true;
            rbDelete.Location = new Point(12, 12);
            rbDelete.Name = "rbDelete";
            rbDelete.Text = "Delete the project on Language Terminal";
            rbKeepCancelled.AutoSize = true;
            rbKeepCancelled.Location = new Point(12, 38);
            rbKeepCancelled.Name = "rbKeepCancelled";
            rbKeepCancelled.Text = "Keep the project on Language Terminal as cancelled";
            rbKeepClosed.AutoSize = true;
            rbKeepClosed.Location = new Point(12, 64);
            rbKeepClosed.Name = "rbKeepClosed";
            rbKeepClosed.Text = "Keep the project on Language Terminal as closed";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(196, 100);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.Text = "OK";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(277, 100);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = "Cancel";
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(364, 135);
            Controls.AddRange(new Control[] { rbDelete, rbKeepCancelled, rbKeepClosed, btnOk, btnCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DisconnectLTProjectForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Disconnect from Language Terminal";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
