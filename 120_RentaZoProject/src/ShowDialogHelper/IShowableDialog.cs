/*
 * A disposable dialog shown over an owner form that returns a Boolean result.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Project.ShowDialogHelper
{
    internal interface IShowableDialog : IDisposable
    {
        Boolean ShowDialog(System.Windows.Forms.Form ownerForm);
    }
}
