/*
 * Captures, at a fixed interval, the stack trace of one given thread on a thread-pool worker, and
 * hands the text and a user name to a caller-supplied delegate. The constructor queues the capture
 * loop at once. The loop waits on a shared lock for the interval, then suspends the target thread,
 * builds its trace and resumes it. Dispose sets an exit flag under the same lock and pulses it, so
 * the loop ends without waiting out the rest of the interval.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Bridarix.Utils.Application;
namespace RentaZo.Common.Diagnostics
{
	public class StackTraceDumper:IDisposable
	{
		private static readonly string sourceForLog="StackTraceDumper";

		public delegate void StackDumperDelegate(string stackDump, string userName);

		private Thread threadToCapture;
		private StackDumperDelegate captureDelegate;

		private System.TimeSpan captureInterval;
		private bool exit;
		private readonly object sync=new object();
		private string userName;

		public StackTraceDumper(Thread threadToCapture, StackDumperDelegate captureDelegate, System.TimeSpan captureInterval, string userName)
		{
			if (threadToCapture == null) { throw new ArgumentNullException("threadToCapture"); }
			if (captureDelegate == null) { throw new ArgumentNullException("captureDelegate"); }

			this.threadToCapture=threadToCapture;
			this.captureDelegate=captureDelegate;
			this.captureInterval=captureInterval;
			this.userName=userName;

			// The loop starts here and waits before capturing, so the first trace comes one full
			// interval after construction.
			ThreadPool.QueueUserWorkItem(new WaitCallback(backgroundCapturer));
			DTrace.Write("StackTraceDumper", "StackTraceDumper created, thread: "+threadToCapture.ManagedThreadId, sourceForLog, userName);
		}

		#region IDisposable Members

		public void Dispose()
		{
			// The flag is set under the lock, so the loop sees it before it starts waiting
			// again, and the pulse ends a wait already in progress.
			lock (sync)
			{
				exit=true;
				Monitor.PulseAll(sync);
			}

			DTrace.Write("StackTraceDumper", "Dispose, thread: "+threadToCapture.ManagedThreadId, sourceForLog, userName);
		}

		#endregion

		private void backgroundCapturer(object param)
		{
			// Any exception ends the loop. An interrupt is dropped silently, and anything else
			// goes to the shared exception handler. In both cases the exit is then traced.
			try
			{
				// Dispose pulses the wait rather than letting it run out the whole
				// interval.
				while (exit==false)
				{
					lock (sync)
					{
						if (exit==false) { Monitor.Wait(sync, captureInterval); }
					}
					// The flag is checked again after the wait because Dispose may be what woke
					// it. Without this check, one more capture would run after disposal.
					if (exit==false) { captureStackTrace(); }
				}
			}
			catch (ThreadInterruptedException)
			{
				// ignore
			}
			catch (Exception e)
			{
				ExceptionHandler.Instance.ProcessException(e, "StackTraceDumper", string.Empty, true);
			}

			DTrace.Write("StackTraceDumper", "backgroundCapturer exits, thread: "+threadToCapture.ManagedThreadId, sourceForLog, userName);
		}

		private void captureStackTrace()
		{
			DTrace.Write("StackTraceDumper", "captureStackTrace start, thread: "+threadToCapture.ManagedThreadId, sourceForLog, userName);

			threadToCapture.Suspend();
			StackTrace stackTrace=null;
			try
			{
				stackTrace=new System.Diagnostics.StackTrace(threadToCapture, true);
			}
			finally
			{
				// Resume sits in finally so the target thread is not left suspended if building
				// the trace throws.
				threadToCapture.Resume();
			}
			if (stackTrace!=null) { captureDelegate(stackTrace.ToString(), userName); }

			DTrace.Write("StackTraceDumper", "captureStackTrace end, thread: "+threadToCapture.ManagedThreadId, sourceForLog, userName);
		}
	}
}
