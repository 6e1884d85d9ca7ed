/*
 * Dialog for an email-address conflict that shows an RTF warning. It offers three choices: merge
 * with the existing user, use a new address typed into tbEmailAddress, or skip (the designer's
 * cancel button). SelectedOption and EmailAddress carry the choice back to the caller.
 * EmailAddress is set only for UseThis, and SelectedOption stays None on skip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public partial class EmailAddressConflictDialog : Form
    {
        public string EmailAddress { get; private set; }
        private bool toolTipShown = false;
        private string mergedWithUsername;

        public EmailAddressConflictDialog()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public Option SelectedOption = Option.None;

        public enum Option
        {
            None,
            Merge,
            UseThis,
        }

        /// <summary>
        /// With no LT full name, a two-argument "unknown user" format is used; otherwise a
        /// three-argument format is used. Merging is allowed only when mergedWithUsername is empty.
        /// </summary>
        public void InitializeForInsideOrgConflict(string mqUsername, string mqEmailAddress, string ltFullName, string mergedWithUsername)
        {
            string warningMessage;
            if (string.IsNullOrEmpty(ltFullName))
            {
                var format = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.EmailAddressConflictDialog.InsideOrg.UnknownUser");
                warningMessage = ConflictDialogHelper.FormatWarningText(format, mqUsername, mqEmailAddress);
            }
            else
            {
                var format = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.EmailAddressConflictDialog.InsideOrg");
                warningMessage = ConflictDialogHelper.FormatWarningText(format, mqUsername, mqEmailAddress, ltFullName);
            }
            setWarning(warningMessage);
            this.mergedWithUsername = mergedWithUsername;
            btnMerge.Enabled = string.IsNullOrEmpty(mergedWithUsername);
        }

        /// <summary>
        /// Merging is always disabled here. mergedWithUsername is not set, so the tooltip text gets
        /// no username.
        /// </summary>
        public void InitializeForOutsideOrgConflict(string mqUsername, string mqEmailAddress)
        {
            var userMsg = ConflictDialogHelper.FormatWarningText(
                RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.EmailAddressConflictDialog.OutsideOrg"),
                mqUsername, mqEmailAddress);
            setWarning(userMsg);
            btnMerge.Enabled = false;
        }

        private void setWarning(string message)
        {
            // The box is disabled in the designer, so after the RTF is loaded the whole text is
            // selected and given the system control-text colour.
            rtbWarningText.Rtf = message;
            rtbWarningText.SelectAll();
            rtbWarningText.SelectionColor = SystemColors.ControlText;
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {
            SelectedOption = Option.Merge;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnUseThis_Click(object sender, EventArgs e)
        {
            // If the address fails validation, the error provider shows the reason and the dialog
            // stays open.
            if (!isFormValid())
                return;
            EmailAddress = tbEmailAddress.Text;
            SelectedOption = Option.UseThis;
            DialogResult = DialogResult.OK;
            Close();
        }

        private bool isFormValid()
        {
            // Validate() runs the pending Validating handlers before the provider's error for the
            // text box is read. An empty error means the address is valid.
            Validate();
            return string.IsNullOrEmpty(errorProvider.GetError(tbEmailAddress));
        }

        private void EmailAddressConflictDialog_MouseMove(object sender, MouseEventArgs e)
        {
            ConflictDialogHelper.HandleMergeToolTip(sender, e, btnMerge, ttMerge, mergedWithUsername, ref toolTipShown);
        }

        private void tbEmailAddress_Validating(object sender, CancelEventArgs e)
        {
            ConflictDialogHelper.ValidateEmailAddress(tbEmailAddress.Text, tbEmailAddress, errorProvider);
        }
    }
}
