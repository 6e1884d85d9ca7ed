using System;
using System.Threading;
using System.Threading.Tasks;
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

		/// <summary>
		/// Runs operation on a pool thread, then onFinished on the calling (UI) thread with the finished task, whose Result
		/// rethrows the operation's failure (written from its callers: 026, 160 and 120's concordance; no part holds it).
		/// Nothing runs afterwards once cancellationToken is cancelled (the window has closed). With showProgress, the
		/// given progress picture is shown while the operation runs and hidden again before onFinished.
		/// </summary>
		public static Task ExecuteAsyncWithUIUpdate<T>(Func<T> operation, Action<Task<T>> onFinished, CancellationToken cancellationToken, Control progressControl = null, bool showProgress = false)
		{
			bool toggleProgress = showProgress && progressControl != null;
			if (toggleProgress) progressControl.Visible = true;
			return Task.Factory.StartNew(operation, cancellationToken, TaskCreationOptions.None, TaskScheduler.Default)
				.ContinueWith(t =>
				{
					if (toggleProgress && !progressControl.IsDisposed) progressControl.Visible = false;
					onFinished(t);
				}, cancellationToken, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}
}
