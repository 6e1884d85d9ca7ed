using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// A named (cross-process) mutex; disposing it closes the handle.
	/// </summary>
	public class NamedMutex : IDisposable
	{
		private readonly Mutex mutex;

		public NamedMutex(bool initiallyOwned, string name)
		{
			mutex = new Mutex(initiallyOwned, name);
		}

		public NamedMutex(bool initiallyOwned, string name, out bool createdNew)
		{
			mutex = new Mutex(initiallyOwned, name, out createdNew);
		}

		public bool WaitOne()
		{
			try
			{
				return mutex.WaitOne();
			}
			catch (AbandonedMutexException)
			{
				// The previous owner died holding it: the mutex is now ours.
				return true;
			}
		}

		public bool WaitOne(int millisecondsTimeout, bool exitContext)
		{
			try
			{
				return mutex.WaitOne(millisecondsTimeout, exitContext);
			}
			catch (AbandonedMutexException)
			{
				return true;
			}
		}

		public void ReleaseMutex()
		{
			mutex.ReleaseMutex();
		}

		public void Close()
		{
			mutex.Close();
		}

		public void Dispose()
		{
			mutex.Close();
		}
	}
}
