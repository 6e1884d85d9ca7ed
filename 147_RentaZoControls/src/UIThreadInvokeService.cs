using System;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;

namespace RentaZo.Controls
{
  /// <summary>
  /// Wrapper for Bridarix.Utils.ThreadParentFormHelper.
  /// </summary>
  public static class UIThreadInvokeService
  {

    public static IParentForm ApplicationMainForm
    {
      get { return ThreadParentFormHelper.ApplicationMainForm; }
    }

    public static IParentForm CurrentThreadsParentForm
    {
      get { return ThreadParentFormHelper.CurrentThreadsParentForm; }
    }

    /// <summary>
    /// Invokes the given method if we are in a background thread.
    /// Else the method will executed immediately.
    /// </summary>
    /// <param name="myMethodToInvoke"></param>
    public static void InvokeActionInMainFormIfNotInUIThread(Action myMethodToInvoke)
    {
      ThreadParentFormHelper.InvokeActionInMainFormIfNotInUIThread(myMethodToInvoke);
    }

    /// <summary>
    /// Synchronously invokes the given action on the Application's MainForm.
    /// </summary>
    /// <param name="myActionToInvoke"></param>
    public static void InvokeActionInAppMainFormThread(Action myActionToInvoke)
    {
      // Always targets the application main form, whatever the calling thread, so that form must
      // already exist.
      IParentForm mainForm = ThreadParentFormHelper.ApplicationMainForm;
      mainForm.SyncInvoke(myActionToInvoke);
    }

    /// <summary>
    /// Shows a MessageBox using MessageBoxEx.ShowFromUIThread.
    /// </summary>
    public static System.Windows.Forms.DialogResult ShowMessageBoxInCurrentUIThread(string message, string caption)
    {
      return MessageBoxEx.ShowFromUIThread(message, caption);
    }

    /// <summary>
    /// Shows a MessageBox using MessageBoxEx.ShowFromUIThread.
    /// </summary>
    public static System.Windows.Forms.DialogResult ShowMessageBoxInCurrentUIThread(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
    {
      return MessageBoxEx.ShowFromUIThread(message, caption, buttons, icon);
    }

    public static DialogResult InvokeDlgResultFunctionInUIThread(Func<DialogResult> function)
    {
      // Uses the current thread's parent form, not the application main form.
      IParentForm pf = ThreadParentFormHelper.CurrentThreadsParentForm;
      DialogResult retVal = DialogResult.None;
      // The result leaves the lambda through the captured variable; SyncInvoke's return value
      // reports whether the call ran.
      bool succes = pf.SyncInvoke(() => { retVal = function(); });
      // A failed invoke counts as Cancel rather than None, so callers never act as if the dialog
      // was confirmed.
      return succes ? retVal : DialogResult.Cancel;
    }

    #region aux ( or DEPRECATED ) pieces

    /// <summary>
    /// Static and settable from anywhere; it stays null until something assigns it.
    /// </summary>
    public static SimpleDelegate ShowRibbonCustomizationFormDelegate;

    #endregion
  }
}
