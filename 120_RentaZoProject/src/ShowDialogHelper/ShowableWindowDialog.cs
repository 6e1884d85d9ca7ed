/*
 * Wraps a WPF window as an IShowableDialog, showing it over a WinForms owner through
 * WpfWindowHelper.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ShowDialogHelper
{
    class ShowableWindowDialog : IShowableDialog, IDisposable
    {
        Window window;

        public ShowableWindowDialog(Window windowToShow)
        {
            this.window = windowToShow;
        }

        public void Dispose()
        {
            // A WPF Window is not IDisposable, so disposing the wrapper closes the window instead.
            window.Close();
        }

        public bool ShowDialog(Form ownerForm)
        {
            return WpfWindowHelper.ShowDialog(window, ownerForm);
        }
    }
}
