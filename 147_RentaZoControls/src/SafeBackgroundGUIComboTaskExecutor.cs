using System;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.Controls
{
	/// <summary>
	/// Runs a pair of actions for a resource list (in no part of the first commit; written from 147's
	/// HeavyResourceControl and 158's CorpusManipulatorControl): the first on a worker thread, then the second
	/// on the thread that started the pair (the GUI thread). Pairs run one after the other; a pair started
	/// while an earlier one still runs makes the earlier one's second action be skipped, as its result is stale.
	/// </summary>
	public sealed class SafeBackgroundGUIComboTaskExecutor : IDisposable
	{
		private readonly object sync = new object();
		private int generation;
		private bool disposed;

		/// <summary>The task of the last pair started; it ends when that pair's second action has run (or was skipped).</summary>
		public Task WorkerTask { get; private set; } = Task.CompletedTask;

		public void RunTaskPair(Action background, Action foreground)
		{
			TaskScheduler gui = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current;
			lock (sync)
			{
				int mine = ++generation;
				WorkerTask = WorkerTask.ContinueWith(_ => background(), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default)
					.ContinueWith(t =>
					{
						if (t.IsFaulted)
							throw t.Exception.InnerException;
						if (!disposed && mine == generation)
							foreground();
					}, CancellationToken.None, TaskContinuationOptions.None, gui);
			}
		}

		public void Dispose()
		{
			disposed = true;
		}
	}
}
