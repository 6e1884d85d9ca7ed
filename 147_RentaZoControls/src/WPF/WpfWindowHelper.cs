/*
 * Extension methods that show a WPF window owned by a Windows Forms form, either as a modal dialog
 * or modelessly. A further helper returns the NativeWindow for a WPF window's handle.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace RentaZo.Controls.WPF
{
    public static class WpfWindowHelper
    {
        public static bool ShowDialogInMainWindow(this Window wpfWindow)
        {
            // Uses the form from ThreadParentFormHelper.ApplicationMainForm as the owner.
            return wpfWindow.ShowDialog(ThreadParentFormHelper.ApplicationMainForm.AsForm());
        }

        public static bool ShowDialog(this Window wpfWindow, System.Windows.Forms.Form parentForm)
        {
            bool? dialogResult = null;
            // The owner is set to the form's Win32 handle before the window is shown. The result
            // is written inside the delegate and read afterwards.
            Bridarix.Utils.InvokeHelper.SyncInvoke(parentForm, () => {
                var interop = new WindowInteropHelper(wpfWindow);
                interop.Owner = parentForm.Handle;
                dialogResult = wpfWindow.ShowDialog();
            });
            // If no result was stored, the null is reported as true.
            return dialogResult.GetValueOrDefault(true);
        }

        public static void ShowWithOwner(this Window wpfWindow, System.Windows.Forms.Form ownerForm)
        {
            Bridarix.Utils.InvokeHelper.SyncInvoke(ownerForm, () => {
                var interop = new WindowInteropHelper(wpfWindow);
                interop.Owner = ownerForm.Handle;
                wpfWindow.Show();
            });
        }

        public static NativeWindow GetNativeWindow(Window window)
        {
            var wih = new WindowInteropHelper(window);
            return NativeWindow.FromHandle(wih.Handle);
        }
    }
}
