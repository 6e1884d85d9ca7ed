/*
 * A static proxy holds one shared service that runs actions, dialog-returning functions and
 * message boxes through the main form when the caller is not on the UI thread.
 */
namespace Bridarix.Utils
{
	using System;
	using System.Windows.Forms;

	public static class UIThreadInvokeServiceProxy
	{
		/// <summary>
		/// This public field is mutable, and it stays null until an implementation is assigned.
		/// </summary>
		public static IUIThreadInvokeService Instance;
	}

	public interface IUIThreadInvokeService
	{
		IParentForm ApplicationMainForm { get; }

		IParentForm CurrentThreadsParentForm { get; }

		void InvokeInMainFormIfNotInUIThread(Action action);

		DialogResult InvokeDlgResultFunctionInMainFormIfNotInUIThread(Func<DialogResult> function);

		DialogResult ShowMessageBoxInMainFormIfNotInUIThread(string message, string caption);

		DialogResult
			ShowMessageBoxInMainFormIfNotInUIThread(string message, string caption, MessageBoxButtons buttons,
				MessageBoxIcon icon);

	}
}
