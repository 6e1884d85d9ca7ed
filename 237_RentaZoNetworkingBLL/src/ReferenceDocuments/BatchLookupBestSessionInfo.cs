/*
 * Pairs each corpus with the lookup session at the same index for a batch lookup, and disposes
 * those sessions when it is disposed. The constructor needs two non-null arrays of equal length.
 * An explicit Dispose logs and disposes every session once; the finalizer path releases nothing.
 */
using System;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using static RentaZo.ReferenceDocuments.Corpus;
using RentaZo.Common.Interfaces;
using System.Data.Linq;
using Bridarix.Utils;

namespace RentaZo.Networking.BLL.ReferenceDocuments
{
    /// <summary>
    /// Represents info for a batch lookup operation.
    /// </summary>
    internal class BatchLookupBestSessionInfo : IBatchSessionState, IDisposable
    {
        /// <summary>
        /// Set after the first explicit disposal so that later Dispose calls skip the loop.
        /// </summary>
        private bool disposed = false;

        public CorpusInfo[] CorpusInfos { get; private set; }
        public LookupSession[] LookupSessions { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchLookupBestSessionInfo"/> class.
        /// </summary>
        public BatchLookupBestSessionInfo(CorpusInfo[] corpusInfos, LookupSession[] lookupSessions)
        {
            if ((corpusInfos == null) || (lookupSessions == null))
            {
                throw new ArgumentNullException();
            }

            // Equal lengths keep index i valid in both arrays when Dispose walks them together.
            if (corpusInfos.Length != lookupSessions.Length)
            {
                throw new ArgumentException();
            }

            this.CorpusInfos = corpusInfos;
            this.LookupSessions = lookupSessions;
        }

        #region IBatchSessionState Members

        public void UpdateResourceLastUsedTime()
        {
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }

        ~BatchLookupBestSessionInfo()
        {
            // Passing false means sessions are never touched from the finalizer.
            this.Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // Only an explicit, first Dispose call enters this block.
            if (disposing && !this.disposed)
            {
                for (int i = 0; i < this.LookupSessions.Length; ++i)
                {
                    Log.WriteVerbose(String.Format("Corpus LookupSession for batch operation disposed for corpus corpus '{0}'.", this.CorpusInfos[i].Guid), "ServerCorpusManager", RentaZo.Security.Server.Session.CurrentUserNameForLog);
                    this.LookupSessions[i].TryDispose();
                }
                this.disposed = true;
            }
        }
        #endregion
    }
}
