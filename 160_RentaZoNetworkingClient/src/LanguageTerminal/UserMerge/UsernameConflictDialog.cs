/*
 * Dialog that offers three answers to a username conflict: merge with the existing account, type a
 * replacement username, or skip. The caller first runs one of the two Initialize methods, which
 * set the warning text and decide whether Merge is enabled. It then shows the dialog and reads
 * SelectedOption, plus Username, after an OK result. Skip is the cancel button, so it closes with
 * Cancel and leaves SelectedOption at its default, None.
 */
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Common;
using System.Reflection;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public partial class UsernameConflictDialog : Form
    {
        private bool toolTipShown;
        private string mergedWithUsername;

        public string Username { get; private set; }
        public Option SelectedOption;

        public UsernameConflictDialog()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public void InitializeForInsideOrgConflict(string mqUsername, string ltFullName, string mergedWithUsername)
        {
            string warningText;
            if (string.IsNullOrEmpty(ltFullName))
            {
                warningText = ConflictDialogHelper.FormatWarningText(
                    RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.UsernameConflictDialog.InsideOrg.UnknownUser"),
                    new string[] { mqUsername });
            }
            else
            {
                warningText = ConflictDialogHelper.FormatWarningText(
                    RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.UsernameConflictDialog.InsideOrg"),
                    new string[] { mqUsername, ltFullName });
            }
            setWarning(warningText);
            this.mergedWithUsername = mergedWithUsername;
            // Merge is enabled only when mergedWithUsername is null or empty. The same stored
            // value is later handed to the mouse-move tooltip handler.
            btnMerge.Enabled = string.IsNullOrEmpty(mergedWithUsername);
        }

        public void InitializeForOutsideOrgConflict(string mqUsername)
        {
            string warningText =
                ConflictDialogHelper.FormatWarningText(
                    RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.UsernameConflictDialog.OutsideOrg"), new string[] { mqUsername });
            setWarning(warningText);
            btnMerge.Enabled = false;
        }

        private void setWarning(string message)
        {
            // The message is set as RTF, then all of it is selected and recoloured so the text
            // shows in the normal control colour even though the designer disables the box.
            rtbWarningText.Rtf = message;
            rtbWarningText.SelectAll();
            rtbWarningText.SelectionColor = System.Drawing.SystemColors.ControlText;
        }

        private void btnMerge_Click(object sender, System.EventArgs e)
        {
            SelectedOption = Option.Merge;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnUseThis_Click(object sender, System.EventArgs e)
        {
            // If the username box still has an error, the dialog stays open and Username keeps its
            // earlier value.
            if (!isFormValid())
            {
                return;
            }

            Username = tbUsername.Text;
            SelectedOption = Option.UseThis;
            DialogResult = DialogResult.OK;
            Close();
        }

        private bool isFormValid()
        {
            Validate();
            // The form counts as valid exactly when, right after Validate(), the error provider
            // holds no message for the username box.
            return (string.IsNullOrEmpty(errorProvider.GetError(tbUsername)));
        }

        private void UsernameConflictDialog_MouseMove(object sender, MouseEventArgs e)
        {
            // toolTipShown is passed by reference so its value carries over from one mouse move to
            // the next.
            ConflictDialogHelper.HandleMergeToolTip(
                sender, 
                e, 
                btnMerge,
                ttMerge,
                mergedWithUsername,
                ref toolTipShown);
        }

        private void tbUsername_Validating(object sender, CancelEventArgs e)
        {
            ConflictDialogHelper.ValidateUsername(tbUsername.Text, tbUsername, errorProvider);
        }

        public enum Option
        {
            None,
            Merge,
            UseThis,
        }
    }
}
