/*
 * Supplies the Windows Forms side of client session handling. It shows the login dialog and
 * returns the entered options, routes message boxes through UIThreadInvokeService, and wraps a
 * given OidcLoginClient in the desktop OIDC client. ToIcon maps the library's icon type onto the
 * Windows Forms enum for the message box overload that takes an icon.
 */
using RentaZo.Security;
using RentaZo.Security.Client;

namespace RentaZo.Controls.Security
{
    public class UIHandlerForClientSessionManager : IUIHandlerForClientSessionManager
    {
        public LoginDialogSettings ShowLoginDialog(LoginDialogParams dialogParams)
        {
            using (LoginDialog dialog = new LoginDialog())
            {
                dialog.Initialize(dialogParams);
                AuthenticationUIHandlerHelper.ShowLoginDialogOnCenterParent(dialog);
                // Only an OK result yields settings; cancelling or closing the dialog returns
                // null, and the using block disposes the dialog on both paths.
                if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    return dialog.GetLoginOptions();
                }
            }

            return null;
        }

        public void ShowMessageBoxInvokeMainForm(string message, string caption)
        {
            UIThreadInvokeService.ShowMessageBoxInCurrentUIThread(message, caption);
        }

        public void ShowMessageBoxInvokeMainForm(string message, string caption, MessageBoxIconType icon)
        {
            UIThreadInvokeService.ShowMessageBoxInCurrentUIThread(message, caption, System.Windows.Forms.MessageBoxButtons.OK, ToIcon(icon));
        }

        public RentaZo.Security.Client.Login.Oidc.IOidcLoginDesktopClient CreateOidcLoginDesktopClient(RentaZo.Security.Client.Login.Oidc.OidcLoginClient oidcLoginClient)
        {
            return new Oidc.OidcLoginDesktopClient(oidcLoginClient);
        }

        private static System.Windows.Forms.MessageBoxIcon ToIcon(MessageBoxIconType iconType)
        {
            switch (iconType)
            {
                case MessageBoxIconType.None:
                    return System.Windows.Forms.MessageBoxIcon.None;
                case MessageBoxIconType.Warning:
                    return System.Windows.Forms.MessageBoxIcon.Warning;
                case MessageBoxIconType.Error:
                    return System.Windows.Forms.MessageBoxIcon.Error;
                // Any value not listed above falls back to no icon instead of throwing.
                default:
                    return System.Windows.Forms.MessageBoxIcon.None;
            }
        }
    }
}
