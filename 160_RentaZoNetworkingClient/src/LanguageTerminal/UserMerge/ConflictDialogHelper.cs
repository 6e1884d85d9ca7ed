/*
 * Shared helpers for the user-merge conflict dialogs. One builds the RTF warning text with each
 * argument in bold. Three validate text boxes by writing an error, or an empty string to clear it,
 * into a WinForms ErrorProvider. One shows or hides a tooltip over a disabled merge button. The
 * validators stop at the first failed rule, so a control never shows more than one message.
 */
using RentaZo.Common;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    static class ConflictDialogHelper
    {
        /// <summary>
        /// Each "{n}" placeholder is wrapped in the RTF bold toggles \b and \b0 before
        /// string.Format fills it, and the result is wrapped in an RTF header. For example, "User
        /// {0} exists" with "ann" becomes "{\rtf1\ansi User \b ann\b0  exists}".
        /// </summary>
        public static string FormatWarningText(string format, params string[] args)
        {
            Regex reg = new Regex(@"(\{\d+\})");
            var formatParts = reg.Replace(format, "\\b $1\\b0 ");
            return @"{\rtf1\ansi " + string.Format(formatParts, args) + "}";
        }

        /// <summary>
        /// The checks run in order: missing, then unparseable by MailAddress (its constructor
        /// throws), then longer than 254 characters. A long address that still parses therefore
        /// gets the too-long message.
        /// </summary>
        public static void ValidateEmailAddress(string email, Control control, ErrorProvider errorProvider)
        {
            if (string.IsNullOrEmpty(email))
            {
                errorProvider.SetError(control, RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.RequiredField"));
                return;
            }
            try
            {
                new System.Net.Mail.MailAddress(email);
            }
            catch
            {
                errorProvider.SetError(control, RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.InvalidEmailAddress"));
                return;
            }
            if (email.Length > 254)
            { 
                errorProvider.SetError(control, RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.TooLongEmailAddress"));
                return;
            }
            errorProvider.SetError(control, string.Empty);
        }

        public static void ValidateFullName(string fullName, Control control, ErrorProvider errorProvider)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                errorProvider.SetError(control, RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.RequiredField"));
                return;
            }
            errorProvider.SetError(control, string.Empty);
        }

        public static void ValidateUsername(string username, Control control, ErrorProvider errorProvider)
        {
            if (string.IsNullOrEmpty(username))
            {
                errorProvider.SetError(control, RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.RequiredField"));
                return;
            }
            // A username must be 5 to 40 characters long and contain only ASCII letters, digits,
            // dots and underscores. For example, "ab.c" is rejected for its length, while
            // "john_doe" passes.
            if (username.Length < 5 || username.Length > 40 || !Regex.IsMatch(username, @"^[A-Za-z0-9\._]*$"))
            { 
                errorProvider.SetError(control, RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.InvalidUsername"));
                return;
            }
            errorProvider.SetError(control, string.Empty);
        }

        /// <summary>
        /// The mouse moves come from the parent (sender) and are hit-tested with GetChildAtPoint to
        /// find the disabled button. ttMerge.Tag holds the control the tooltip is shown on, and the
        /// caller's toolTipShown flag stops it from being shown again on every move. Nothing
        /// happens while the button is enabled.
        /// </summary>
        public static void HandleMergeToolTip(
           object sender,
           MouseEventArgs e,
           Control btnMerge,
           ToolTip ttMerge,
           string mergedWithUsername,
           ref bool toolTipShown)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
                return;
            if (!btnMerge.Enabled)
            {
                Control child = ctrl.GetChildAtPoint(e.Location);
                if (child == btnMerge)
                {
                    if (child.Visible && (ttMerge.Tag == null) && !toolTipShown)
                    {
                        var message = string.Format(RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.ConflictDialogs.AlreadyMerged"), mergedWithUsername);
                        // e.Location is in parent coordinates, so subtracting the button's
                        // location places the tooltip relative to the button.
                        ttMerge.Show(message, child, e.Location.X - btnMerge.Location.X, e.Location.Y - btnMerge.Location.Y);
                        ttMerge.Tag = child;
                        toolTipShown = true;
                    }
                }
                else
                {
                    child = ttMerge.Tag as Control;
                    if (child != null)
                    {
                        ttMerge.Hide(child);
                        ttMerge.Tag = null;
                        toolTipShown = false;
                    }
                }
            }
        }
    }
}
