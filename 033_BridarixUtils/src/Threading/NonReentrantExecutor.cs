/*
 * Runs an action on the thread pool unless one from this instance is still queued or running, in
 * which case it returns false at once; an integer flag, claimed atomically before queuing and
 * cleared when the action ends or queuing fails, enforces this.
 */
using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	///   A class that executes an action on the thread pool.
	///   Subsequent calls are not delayed. If there is already an executing implementation the operation is omitted.
	/// </summary>
	public class NonReentrantExecutor
	{
		/// <summary>
		/// 0 when idle, 1 while a claimed action is queued or running; changed only through
		/// Interlocked.
		/// </summary>
		private int isScheduledOrExecuting;
		private string sourceForLog = nameof(NonReentrantExecutor);

		public NonReentrantExecutor(string extraSourceForLog = "")
		{
			if (!string.IsNullOrEmpty(extraSourceForLog))
			{
				sourceForLog += "-" + extraSourceForLog;
			}
		}

		public bool TryExecute(Action action)
		{
			if (action is null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			if (Interlocked.CompareExchange(ref isScheduledOrExecuting, 1, 0) != 0)
			{
				return false;
			}

			try
			{
				bool queued = ThreadPool.QueueUserWorkItem(_ => Execute(action));
				if (!queued)
				{
					// No work item will run to release the claim, so release it here.
					ClearExecutionFlag();
					Log.WriteError("Could not queue work item", sourceForLog, "N/A");
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				ClearExecutionFlag();
				Log.WriteError("Could not queue work item.", e, sourceForLog, "N/A");
				return false;
			}
		}

		private void Execute(Action action)
		{
			try
			{
				action.Invoke();
			}
			catch (Exception e)
			{
				Log.WriteError("Could not execute work item.", e, sourceForLog, "N/A");
			}
			finally
			{
				ClearExecutionFlag();
			}
		}

		private void ClearExecutionFlag() => Interlocked.Exchange(ref isScheduledOrExecuting, 0);
	}
}
