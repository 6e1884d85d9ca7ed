using System;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Helps in creating GUI elements from the logic running in a thread. 
    /// </summary>
    public static class GuiContextHelper
    {
        /// <summary>
        /// Displays a message box from a background thread (i.e. execution context belongs
        /// to a background thread). Uses owner form of the execution context for displaying the message box.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static DialogResult ShowMessageBoxFromBackgroundThread(this IGuiContextOwnerForm contextInterface, string message, string caption, 
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return doShowMessageBoxFromBackgroundThread(message, caption, buttons, icon, contextInterface.OwnerForm);
        }

        /// <summary>
        /// Displays a message box from a background thread (i.e. execution context belongs
        /// to a background thread). Uses the progress form of the execution context for displaying the message box.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static DialogResult ShowMessageBoxFromBackgroundThread(this IGuiContextProgressForm contextInterface, string message, string caption, 
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return doShowMessageBoxFromBackgroundThread(message, caption, buttons, icon, contextInterface.ProgressForm);
        }

        private static DialogResult doShowMessageBoxFromBackgroundThread(string message, string caption, 
            MessageBoxButtons buttons, MessageBoxIcon icon, Form ownerForm)
        {
            // Overwritten inside the synchronous invoke, so the value returned is the one the
            // dialog produced.
            DialogResult dr = DialogResult.None;   // rubbish here, but just to make compiler happy

            // The box is shown on the thread that owns ownerForm; this call waits until the user
            // closes it, so the calling worker thread is blocked meanwhile.
            InvokeHelper.SyncInvoke(ownerForm, () => {
                dr = MessageBox.Show(ownerForm, message, caption, buttons, icon);
            });
            return dr;
        }

        /// <summary>
        /// Displays a modal dialog from a background thread (i.e. execution context belongs
        /// to a background thread). Uses owner form of the execution context for specifying the dialog owner.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static DialogResult ShowDialogFromBackgroundThread(this IGuiContextOwnerForm contextInterface, Form f)
        {
            return doShowDialogFromBackgroundThread(f, contextInterface.OwnerForm);
        }

        /// <summary>
        /// Displays a modal dialog from a background thread (i.e. execution context belongs
        /// to a background thread). Uses progress form of the execution context for specifying the dialog owner.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static DialogResult ShowDialogFromBackgroundThread(this IGuiContextProgressForm contextInterface, Form f)
        {
            return doShowDialogFromBackgroundThread(f, contextInterface.ProgressForm);
        }

        private static DialogResult doShowDialogFromBackgroundThread(Form f, Form ownerForm)
        {
            DialogResult dr = DialogResult.None;   // rubbish here, but just to make compiler happy

            // Form f is shown on ownerForm's thread, so f should be used only from that thread
            // while it is open.
            InvokeHelper.SyncInvoke(ownerForm, () =>
            {
                dr = f.ShowDialog(ownerForm);
            });
            return dr;
        }

        /// <summary>
        /// Displays a modal file dialog (save, open, etc.) from a background thread (i.e. execution context belongs
        /// to a background thread). Uses owner form of the execution context for specifying the dialog owner.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static DialogResult ShowFileDialogFromBackgroundThread(this IGuiContextOwnerForm contextInterface, FileDialog f)
        {
            return doShowFileDialogFromBackgroundThread(f, contextInterface.OwnerForm);
        }

        /// <summary>
        /// Displays a modal file dialog (save, open, etc.) from a background thread (i.e. execution context belongs
        /// to a background thread). Uses progress form of the execution context for specifying the dialog owner.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static DialogResult ShowFileDialogFromBackgroundThread(this IGuiContextProgressForm contextInterface, FileDialog f)
        {
            return doShowFileDialogFromBackgroundThread(f, contextInterface.ProgressForm);
        }

        private static DialogResult doShowFileDialogFromBackgroundThread(FileDialog f, Form ownerForm)
        {
            DialogResult dr = DialogResult.None;   // rubbish here, but just to make compiler happy

            InvokeHelper.SyncInvoke(ownerForm, () =>
            {
                dr = f.ShowDialog(ownerForm);
            });
            return dr;
        }

        /// <summary>
        /// Displays a modal WPF window from a background thread (i.e. execution context belongs
        /// to a background thread). Uses progress form of the execution context for specifying the dialog owner.
        /// </summary>
        /// <remarks>
        /// Displaying a GUI element from a background thread may be dangerous. This helps in that regard.
        /// </remarks>
        public static bool ShowWindowFromBackgroundThread(this IGuiContextProgressForm contextInterface, Func<System.Windows.Window> createWindow) {
            System.Windows.Window window = null;
            // The WPF window is created on the progress form's thread, since a WPF window belongs
            // to the thread that created it and must be shown from there.
            InvokeHelper.SyncInvoke(contextInterface.ProgressForm, () => { window = createWindow(); });
            return doShowWindowFromBackgroundThread(window, contextInterface.ProgressForm);
        }

        private static bool doShowWindowFromBackgroundThread(System.Windows.Window w, Form ownerForm) {
            return WPF.WpfWindowHelper.ShowDialog(w, ownerForm);
        }
    }
}
