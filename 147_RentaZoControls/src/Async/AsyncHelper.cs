using System;
using System.Windows.Forms;
using RentaZo.Common.Application;

namespace RentaZo.Controls.Async
{
	/// <summary>
	/// Runs a (server) operation off the UI thread and waits for it, with a "please wait" dialog when it takes longer than
	/// a second (held by no part; written from its callers). The operation's own failure goes to the program's exception
	/// handler, not to the caller (callers catch what they report themselves); onFinished runs afterwards on the caller's thread.
	/// </summary>
	public static class AsyncHelper
	{
		public static void ExecuteAsyncWithDelayedProgressForm(Action operation, IWin32Window ownerForm, Action onFinished = null)
		{
			try
			{
				new DelayedAsyncOperation(ownerForm).Do(operation);
			}
			catch (AggregateException e)
			{
				ExceptionHandler.Instance.ProcessException(e.InnerException ?? e);
			}
			onFinished?.Invoke();
		}
	}
}
