/*
 * Simulates a remote call for tests. Constructing a wrapper can throw a configured exception or
 * sleep, then takes a class-wide lock that Dispose releases, so calls wrapped in a using block run
 * one at a time across all instances. FakeCallException can limit throwing to one calling method
 * and to a maximum count. ThrownCount is shared by every wrapper that uses the same
 * FakeCallException object.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace RentaZo.Common.LanguageTerminal.Simulation
{
	public class FakeCallException
	{
		public Exception ExceptionToThrow;
		public string MethodToThrowIn;
		public int ThrowCount;
		public int ThrownCount;
	}

	public class FakeCallParameters
	{
		public FakeCallException CallException;
		public bool DoRandomWaiting;
		public bool IsServiceUnavailable;
		public int WaitSpecified;
	}

	public class FakeCallWrapper : IDisposable
	{
		private static object classSyncRoot = new object();
		private bool doLocking;
		private FakeCallParameters parameters;

		public FakeCallWrapper(FakeCallParameters parameters, bool doLocking = true)
		{
			// Null parameters become defaults that neither throw nor wait.
			this.parameters = parameters ?? new FakeCallParameters();
         // Throwing happens before doLocking is set and before the lock is entered, so a
         // constructor that throws leaves no lock held.
         throwExceptionOnDemand();
			this.doLocking = doLocking;
			waitOnDemand();
			if (doLocking)
			   Monitor.Enter(classSyncRoot);
		}

      private void throwExceptionOnDemand()
      {
         if (parameters.IsServiceUnavailable)
            throw new WebException();

         var callException = parameters.CallException;
			if (callException != null)
			{
				bool doThrow = true;
				if (!string.IsNullOrEmpty(callException.MethodToThrowIn))
				{
					// Frame 0 is this method and frame 1 the constructor, so frame 3 is two calls
					// above the constructor: the caller of FactoryMethod when the wrapper comes
					// from FakeCallWrapperFactory.
					StackFrame frame = new StackFrame(3);
					if (frame.GetMethod().Name != callException.MethodToThrowIn)
						doThrow = false;
				}
				// Locking the shared object makes the count check and the increment one step
				// across threads.
				lock (callException)
				{
					// ThrowCount 0 means no limit; ThrowCount 2 throws on the first two matching
					// calls and never after.
					if (callException.ThrowCount != 0)
					{
						if (callException.ThrownCount >= callException.ThrowCount)
							doThrow = false;
					}

					if (doThrow)
					{
						callException.ThrownCount++;
						throw callException.ExceptionToThrow;
					}
				}
			}
      }

		private void waitOnDemand()
		{
			if (parameters.WaitSpecified != 0)
			{
				Thread.Sleep(parameters.WaitSpecified);
			}
			else if (parameters.DoRandomWaiting)
			{
				// Sleeps a random 0 to 4999 ms; a non-zero WaitSpecified takes precedence over
				// random waiting.
				Random rnd = new Random();
				Thread.Sleep(rnd.Next(5000));
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Monitor.Exit must run on the thread that entered, so the wrapper has to be disposed
			// on the thread that created it.
			if (doLocking)
				Monitor.Exit(classSyncRoot);
		}

		#endregion
	}
}
