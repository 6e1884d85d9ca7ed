/*
 * Shows Windows Forms message boxes for an owner window. When the owner is a live Form or
 * IParentForm, the call runs through that owner's SyncInvoke; otherwise an unowned box is shown on
 * the calling thread. Every public overload funnels into showInvoke and fills in OK, no icon and
 * the first default button where they are not given. The ShowFromUIThread overloads take their
 * owner from UIThreadInvokeServiceProxy.
 */
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
    public static class MessageBoxEx
    {
        private static DialogResult showInvoke(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            var form = owner as Form;
            var iParentForm = owner as IParentForm;
            // Null or disposed owners of either kind fall back to this branch, so a closed owner
            // still gets a message box instead of an invoke on a disposed window.
            if ((form == null || form.IsDisposed) && (iParentForm == null || iParentForm.IsDisposed))
            {
                return MessageBox.Show(message, caption, buttons, icon, defButton);
            }

            DialogResult returnValue = DialogResult.None;

            // A Form is tried before IParentForm, so an owner that is both goes through the Form's
            // SyncInvoke.
            if (form != null)
            {
                // returnValue is assigned inside the delegate and read after SyncInvoke returns;
                // if the delegate has not run by then, DialogResult.None is returned.
                form.SyncInvoke(() =>
                {
                    returnValue = MessageBox.Show(owner, message, caption, buttons, icon, defButton);

                });
            }
            else
            {
                iParentForm.SyncInvoke(() =>
                {
                    returnValue = MessageBox.Show(owner, message, caption, buttons, icon, defButton);
                });
            }

            return returnValue;
        }

        public static DialogResult ShowFromTheThreadOfSpecifiedOwnerControl(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return showInvoke(owner, message, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowFromTheThreadOfSpecifiedOwnerControl(IWin32Window owner, string message, string caption)
        {
            return ShowFromTheThreadOfSpecifiedOwnerControl(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult ShowFromUIThread(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            // A null owner from the proxy takes the unowned fallback in showInvoke.
            IWin32Window owner = UIThreadInvokeServiceProxy.Instance.CurrentThreadsParentForm;
            return showInvoke(owner, message, caption, buttons, icon, defButton);
        }

        public static DialogResult ShowFromUIThread(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            IWin32Window owner = UIThreadInvokeServiceProxy.Instance.CurrentThreadsParentForm;
            // Routing through the owner overload fixes the default button to Button1, unlike the
            // overload above that passes defButton through.
            return ShowFromTheThreadOfSpecifiedOwnerControl(owner, message, caption, buttons, icon);
        }

        public static DialogResult ShowFromUIThread(string message, string caption, MessageBoxButtons buttons)
        {
            return ShowFromUIThread(message, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult ShowFromUIThread(string message, string caption)
        {
            return ShowFromUIThread(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }
    }
}
