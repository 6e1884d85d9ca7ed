/*
 * Gives non-UI code one shared service, held in a static slot, that exposes the main form and the
 * current thread's parent form and runs actions, dialog functions and message boxes there.
 */
using System;
using System.Windows.Forms;

namespace Bridarix.Utils
{
    public static class UIThreadInvokeServiceProxy
    {
        /// <summary>
        /// Null until something assigns it, so callers read null before setup.
        /// </summary>
        public static IUIThreadInvokeService Instance = null;
    }

    public interface IUIThreadInvokeService
    {
        IParentForm ApplicationMainForm { get; }

        IParentForm CurrentThreadsParentForm { get; }

        void InvokeInMainFormIfNotInUIThread(Action action);

        DialogResult InvokeDlgResultFunctionInMainFormIfNotInUIThread(Func<DialogResult> function);

        DialogResult ShowMessageBoxInMainFormIfNotInUIThread(string message, string caption);

        DialogResult ShowMessageBoxInMainFormIfNotInUIThread(string message, string caption, MessageBoxButtons buttons,
                                                                    MessageBoxIcon icon);
    }
}
