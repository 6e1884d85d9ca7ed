/*
 * Adds a reference count and a last-use time to a ReaderWriterLockSlim, so an owner can tell
 * whether the lock is still referenced and was used recently.
 */
using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	internal class RefernceCountedReaderWriterLock : ReaderWriterLockSlim
	{
		private int referenceCount;
		private DateTime lastUsed;

		public RefernceCountedReaderWriterLock() 
		{
			this.lastUsed = DateTime.UtcNow;
		}

		public void AddReference()
		{
			this.referenceCount++;
			// Only adding a reference refreshes the time, so WasUsedIn measures time since the
			// last AddReference or construction.
			this.lastUsed = DateTime.UtcNow;
		}

		public void RemoveReference()
		{
			this.referenceCount--;
		}

		public bool IsReferenced
		{
			get
			{
				return this.referenceCount > 0;
			}
		}

		public bool WasUsedIn(TimeSpan duration)
		{
			return DateTime.UtcNow - this.lastUsed < duration;
		}
	}
}
