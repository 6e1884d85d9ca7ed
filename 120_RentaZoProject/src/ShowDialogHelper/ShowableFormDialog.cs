/*
 * Wraps a WinForms form as an IShowableDialog and disposes that form when the wrapper is disposed.
 */
using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ShowDialogHelper
{
    class ShowableFormDialog : IShowableDialog, IDisposable
    {
        Form form;

        public ShowableFormDialog(Form formToShow)
        {
            this.form = formToShow;
        }

        public void Dispose()
        {
            this.form.Dispose();
        }

        public bool ShowDialog(Form ownerForm)
        {
            // The form is shown modally without using ownerForm; only DialogResult.OK yields true,
            // and any other result yields false.
            var result = this.form.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
                return true;
            return false;
        }
    }
}
