/*
 * An instance adapter that implements IUIThreadInvokeService by forwarding every member to the
 * static UIThreadInvokeService, so code holding the interface can use this object. The message box
 * members call ShowMessageBoxInCurrentUIThread. The dialog-result function runs synchronously on
 * the current thread's parent form and returns Cancel when that invoke reports failure.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
  public class UIThreadInvokeServiceWrapper: IUIThreadInvokeService
  {
    #region IUIThreadInvokeService implementation

    public IParentForm ApplicationMainForm 
    {
      get { return UIThreadInvokeService.ApplicationMainForm; }
    }

    public IParentForm CurrentThreadsParentForm 
    { 
      get { return UIThreadInvokeService.CurrentThreadsParentForm; }
    }

    public void InvokeInMainFormIfNotInUIThread(Action myMethodToInvoke)
    {
      UIThreadInvokeService.InvokeActionInMainFormIfNotInUIThread(myMethodToInvoke);
    }

    public DialogResult ShowMessageBoxInMainFormIfNotInUIThread(string message, string caption)
    {
      return UIThreadInvokeService.ShowMessageBoxInCurrentUIThread(message, caption);
    }

    public DialogResult ShowMessageBoxInMainFormIfNotInUIThread(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return UIThreadInvokeService.ShowMessageBoxInCurrentUIThread(message, caption, buttons, icon);
    }

    public DialogResult InvokeDlgResultFunctionInMainFormIfNotInUIThread(Func<DialogResult> function)
    {
      return UIThreadInvokeService.InvokeDlgResultFunctionInUIThread(function);
    }

    #endregion
  }
}
