/*
 * Gives each document GUID one owning thread at a time, using a static table guarded by a single
 * lock object. EnterCriticalSection claims a document or waits for it, and LeaveCriticalSection
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace RentaZo.Translation
{
    public static class DocumentLockTable
    {
		private static readonly Dictionary<Guid, Int32> exclusionTable = new Dictionary<Guid, Int32>();
		private static readonly object syncRoot = new object();
		public static void EnterCriticalSection(Guid documentGuid)
		{
			if (documentGuid == Guid.Empty)
			{
				throw new Exception("Valid Guid is expected.");
			}
			Int32 currentThreadId = Thread.CurrentThread.ManagedThreadId;
			// Each failed try sleeps 50 ms outside the lock, so other threads can release
			// meanwhile; after 100 tries (about 5 seconds) the method throws.
			Int32 timeOut = 0;
			do
			{
				lock (syncRoot)
				{
					Int32 lockThreadId;
					if (exclusionTable.TryGetValue(documentGuid, out lockThreadId))
					{
						// A thread that already owns the document returns at once without any
						// count, so one Leave releases nested Enters.
						if (lockThreadId == currentThreadId)
						{
							return;
						}
					}
					else
					{
						exclusionTable.Add(documentGuid, currentThreadId);
						return;
					}
				}
				Thread.Sleep(50);
				timeOut++;
			}
			while(timeOut != 100);
			throw new Exception("Failed to add document to exclusion table");
		}

		public static void LeaveCriticalSection(Guid documentGuid)
		{
			if (documentGuid == Guid.Empty)
			{
				throw new Exception("Valid Guid is expected.");
			}
			lock (syncRoot)
			{
				exclusionTable.Remove(documentGuid);
			}
		}
	}
}
