/*
 * Maps operation ids to wrappers of registered tasks in a concurrent dictionary, so one caller
 * registers a task under an id and another later blocks on it by that id. Entries are never
 * removed, so an id can be registered only once.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.Common.Async
{
	public class AsyncOperationsRegistry
	{
		/// <summary>
		/// Register an async task with an asyncOperationId. Later a client can call the Wait method to wait for the async operation.
		/// </summary>
		public WaitOnTask Register(string asyncOperationId, Task task)
		{
			if (string.IsNullOrEmpty(asyncOperationId))
				throw new ArgumentNullException("taskId");
			
			if (_asyncTasks.ContainsKey(asyncOperationId))
				throw new Exception("Async operation already registered.");

			var waitOnTask = new WaitOnTask(task);

			// TryAdd still guards the race where two threads pass the ContainsKey check with the
			// same id at once.
			var success = _asyncTasks.TryAdd(asyncOperationId, waitOnTask);
			if (!success)
				throw new Exception("Async operation already registered.");

			return waitOnTask;
		}

		public void Wait(string asyncOperationId, CancellationTokenSource cancellationToken = null)
		{
			WaitOnTask waitOnTask;
			if (_asyncTasks.TryGetValue(asyncOperationId, out waitOnTask))
				waitOnTask.Wait(cancellationToken);
			else
				throw new Exception("Async operation not found.");
		}

		/// <summary>
		/// Calls to this method are dropped at compile time unless DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		public void AssertIsReady(string asyncOperationId)
		{
			WaitOnTask waitOnTask;
			if (!_asyncTasks.TryGetValue(asyncOperationId, out waitOnTask))
				throw new Exception("assert failed");
		}
		
		#region Fields
		private ConcurrentDictionary<string, WaitOnTask> _asyncTasks = new ConcurrentDictionary<string, WaitOnTask>();
		#endregion		
	}
}
