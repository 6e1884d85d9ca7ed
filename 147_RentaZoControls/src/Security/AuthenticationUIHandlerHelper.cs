/*
 * Shows a login form modally over the innermost modal window owned by the current thread's parent
 * form. getModalChildForm finds that window by following the chain of modal owners. The result
 * decides how the dialog is shown: owned by that window, marshalled onto its thread (only when it
 * is a Splash), or centered by hand and shown without an owner.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.GUI;
using RentaZo.Controls.Security;
using RentaZo.Security;
using RentaZo.Security.Client.Login;

namespace RentaZo.Controls.Security
{
    public class AuthenticationUIHandlerHelper
    {
        public static void ShowLoginDialogOnCenterParent(Form loginDialog)
        {
            IParentForm parentForm = getModalChildForm(ThreadParentFormHelper.CurrentThreadsParentForm);

            loginDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            bool parentIsSplash = parentForm is Splash;

            // A parent that is not a Splash and lives on another thread is not used as owner. The
            // dialog is made TopMost and centered on its bounds instead: with parent Top 100 and
            // Height 400 and dialog Height 200, Top becomes 200.
            if (!parentIsSplash && parentForm != null && parentForm.InvokeRequired)
            {
                loginDialog.TopMost = true;
                loginDialog.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                loginDialog.Top = parentForm.Top + parentForm.Height / 2 - loginDialog.Height / 2;
                loginDialog.Left = parentForm.Left + parentForm.Width / 2 - loginDialog.Width / 2;
                parentForm = null;
            }

            if (parentIsSplash && (parentForm != null) && parentForm.InvokeRequired)
            {
                parentForm.SyncInvoke(
                    delegate
                    {
                        loginDialog.ShowDialog(parentForm);
                    });
            }
            else
            {
                loginDialog.ShowDialog(parentForm);
            }
        }

        /// <summary>
        /// Recurses while some open modal form's Owner equals the current form, and returns the
        /// last form reached. If no form matches, it returns the parent itself, which may be null.
        /// </summary>
        static private IParentForm getModalChildForm(IParentForm parent)
        {
            foreach (Form f in System.Windows.Forms.Application.OpenForms)
            {
                if (f.Modal && f.Owner != null && f.Owner.Equals(parent))
                {
                    return getModalChildForm(ParentForm.CreateParentForm(f));
                }
            }
            return parent;
        }
    }
}
