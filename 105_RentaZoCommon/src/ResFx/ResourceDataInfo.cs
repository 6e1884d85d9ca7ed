/*
 * Per-resource state: cached data with its path, publish flag and timestamp, a named system lock
 * and an open counter exposed only through IResourceOpenInfo, and a reader-writer lock created on
 * first use.
 */
using System;
using System.IO;
using System.Threading;
using RentaZo.Common;
using Bridarix.Utils.Threading;

namespace RentaZo.Common.ResFx
{
    public class ResourceDataInfo : IResourceOpenInfo
	{
		private readonly object syncRoot = new object();

        public IDataWithTimestamp CachedData;
        public string Path;
		private ReaderWriterLockSlim dataLock;
        public bool IsPublished;

		public DateTime TimeStamp { get; set; }

        private readonly NamedSystemLock openLock;
        private int openCount;

        public ResourceDataInfo(NamedSystemLock namedSystemLock, DateTime initialDataTimeStamp)
        {
            openLock = namedSystemLock;
            TimeStamp = initialDataTimeStamp;
        }

        #region IResourceOpenInfo

        NamedSystemLock IResourceOpenInfo.OpenLock
        {
            get { return openLock; }
        }

        int IResourceOpenInfo.OpenCount
        {
            get { return openCount; }
        }

        void IResourceOpenInfo.IncOpenCount()
        {
            ++openCount;
        }

        void IResourceOpenInfo.DecOpenCount()
        {
            // Throws instead of going below zero, so every DecOpenCount must match an earlier
            // IncOpenCount.
            if (openCount == 0)
            {
                throw new InvalidOperationException();
            }
            --openCount;
        }

        bool IResourceOpenInfo.IsOpenCountZero()
        {
            return openCount == 0;
        }

        #endregion

		public ReaderWriterLockSlim DataLock
		{
			get
			{
				// Double-checked creation under syncRoot: the outer check avoids locking once the
				// lock exists, and the inner one keeps two racing threads from each creating a
				// separate lock.
				if (this.dataLock == null)
				{
					lock (syncRoot)
					{
						if (this.dataLock == null)
						{
							this.dataLock = new ReaderWriterLockSlim();
						}
					}
				}
				return this.dataLock;
			}
		}
	}
}
