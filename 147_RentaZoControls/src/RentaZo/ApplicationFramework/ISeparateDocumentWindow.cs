/*
 * Declares a dialog window that hosts a document control and raises activation and closing events
 * carrying a project's Guid.
 */
using RentaZo.Common.Application;
using System;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
    public delegate void OnlineProjectFormActionDelegate(Guid projectGuid);
    public interface ISeparateDocumentWindow
    {
        void SetDocumentControl(DocumentControl control);
        DialogResult ShowDialog(IWin32Window owner);

        event OnlineProjectFormActionDelegate FormActivated;
        event OnlineProjectFormActionDelegate FormClosed;
    }
}
