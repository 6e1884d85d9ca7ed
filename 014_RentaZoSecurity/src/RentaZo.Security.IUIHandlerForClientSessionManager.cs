namespace RentaZo.Security
{
    using RentaZo.Common;
    using RentaZo.Security.Client;
    using RentaZo.Common.Remoting;
    using RentaZo.Activator.Common;
    using RentaZo.Common.WCFCommunication;
    using RentaZo.Security.Client.Login.Oidc;

    /// <summary>
    /// UI callbacks, so the session manager has no direct UI dependency.
    /// </summary>
    public interface IUIHandlerForClientSessionManager
    {
        LoginDialogSettings ShowLoginDialog(LoginDialogParams dialogParams);

        void ShowMessageBoxInvokeMainForm(string message, string caption);

        void ShowMessageBoxInvokeMainForm(string message, string caption, MessageBoxIconType icon);

        IOidcLoginDesktopClient CreateOidcLoginDesktopClient(OidcLoginClient oidcLoginClient);
    }

    public enum MessageBoxIconType
    {
        None,
        Warning,
        Stop,
        // 147's handler names the stop icon Error (the same icon in Windows Forms); UI only, never stored.
        Error = Stop
    }
}
