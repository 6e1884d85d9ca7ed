using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments
{
    /// <summary>
    /// Container that manages local corpora.
    /// If the maximum number of corpora is reached, the least 
    /// recently accessed corpus is closed before a new one is opened.
    /// </summary>
    public class LocalCorpusContainer : IDisposable
    {
        /// <summary>
        /// Idle time in seconds after which a loaded index is unloaded in RemoveIdleEntries,
        /// independent of the corpus idle limit passed in.
        /// </summary>
        private const int Inactive30min = 1800;

        List<ContainerEntry> corpusList;

        private int MaxOpenItems = 8;
        private List<Guid> exclusiveCorpora = new List<Guid>();
        private readonly object mutex = new object();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="maxOpenItems">Maximum number of corpora open.</param>
        public LocalCorpusContainer(int maxOpenItems)
        {
            this.MaxOpenItems = maxOpenItems;
            this.corpusList = new List<ContainerEntry>();
        }

        /// <summary>
        /// Only closes corpora when called from Dispose; the finalizer passes false and touches no
        /// managed objects.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (disposing)
            {
                // An idle limit of 0 closes every open corpus whose TryDispose succeeds; entries
                // that refuse stay in the list.
                RemoveIdleEntries(0);
            }
        }

        /// <summary>
        /// Clean up all resources.
        /// </summary>
        public void Dispose()
        {
            dispose(true);
        }

        ~LocalCorpusContainer()
        {
            dispose(false);
        }

        /// <summary>
        /// Removes all inactive entries from the collection.
        /// </summary>
        /// <param name="InactiveSec">All inactive items older than this will be removed.</param>
        public void RemoveIdleEntries(int InactiveSec)
        {
            // Built up and swapped in at the end: closed entries and entries with no open corpus
            // are dropped, open and unclosable ones are kept.
            var remainingItems = new List<ContainerEntry>();

            // Check the access time of all open corpora.
            TimeStamp now = TimeStamp.UtcNow;
            var logTxt = new StringBuilder();
            logTxt.AppendLine("\r\n*** Corpus maintenance activated. ***");
            lock (mutex)
            {
                for (int i = 0; i < corpusList.Count; ++i)
                {
                    ContainerEntry ce = corpusList[i];
                    logTxt.Append(ce.Descriptor.Name + ": ");

                    if (ce.CorpusObject != null)
                    {
                        // Idle seconds are the difference of the two TimeStamp time values, both
                        // unsigned, so the comparison works in whole seconds.
                        uint tlastaccessed = new TimeStamp(ce.CorpusObject.LastAccessed).Time;
                        logTxt.Append("Idle for " + (now.Time - tlastaccessed).ToString() + "s, action=");
                        // Item inactive long enough: remove if possible.
                        if (now.Time - tlastaccessed >= InactiveSec)
                        {
                            if (CloseCorpus(ce))
                            {
                                logTxt.AppendLine("close.");
                            }
                            else
                            {
                                logTxt.AppendLine("close failed. Keeping.");
                                remainingItems.Add(ce);
                            }
                        }
                        else
                        {
                            logTxt.AppendLine("keep.");
                            remainingItems.Add(ce);
                        }
                    }
                    else
                    {
                        logTxt.AppendLine("Not open.");
                    }

                    // Checked again because a successful close above sets CorpusObject to null, so
                    // indexes are only scanned on corpora still open.
                    if (ce.CorpusObject != null)
                    {
                        var infos = ce.CorpusObject.GetAllIndexInfos();
                        for (int indexIter = 0; indexIter < infos.Length; ++indexIter)
                        {
                            IndexInfo info = infos[indexIter];
                            // Inactive index is loaded: check for unload.
                            uint tindexlastaccess = new TimeStamp(info.LastAccessed).Time;
                            // Runs for every index returned, not just loaded ones, so the unload
                            // call and log line can repeat on each maintenance pass.
                            if (now.Time - tindexlastaccess >= Inactive30min)
                            {
                                ce.CorpusObject.UnloadIndex(info.SrcLangMain, info.TrgLangMain);
                                logTxt.AppendLine(string.Format("Index unloaded: {0}-{1}", info.SrcLangMain, info.TrgLangMain));
                            }
                        }
                    }
                }
                // Replaced while still holding the lock so GetCorpus never sees a half-filtered
                // list.
                corpusList = remainingItems;
            }
        }

        /// <summary>
        /// Close the specified corpus.
        /// </summary>
        /// <param name="ci">Corpus to close</param>
        /// <returns>True: corpus was found and closed, or it is not open. False: corpus not closable.</returns>
        public bool CloseCorpus(CorpusInfo ci)
        {
            bool success;
            lock (mutex)
            {
                ContainerEntry conEntry = null;
                foreach (ContainerEntry ce in this.corpusList)
                {
                    if (ce.Descriptor.Guid == ci.Guid)
                    {
                        conEntry = ce;
                        break;
                    }
                }
                // A missing entry or one already closed counts as success, which lets
                // GetCorpusExclusive stop retrying.
                if (conEntry == null || conEntry.CorpusObject == null)
                {
                    return true; // report success if we don't have such an open corpus
                }

                success = CloseCorpus(conEntry);
                if (success)
                {
                    this.corpusList.Remove(conEntry);
                }
            }
            return success;
        }

        /// <summary>
        /// Close the specified corpus.
        /// </summary>
        /// <param name="ce">Entry to close.</param>
        /// <returns></returns>
        private bool CloseCorpus(ContainerEntry ce)
        {
            // The lock is re-entrant, so callers that already hold it can call this without
            // deadlocking.
            lock (mutex)
            {
                // TryDispose returning false means the corpus is still in use; the entry is then
                // left open and unchanged.
                if (ce.CorpusObject.TryDispose())
                {
                    ce.CorpusObject = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Close as many open items as needed to limit the number of open
        /// items in the container.
        /// </summary>
        /// <param name="max">Maximum number of open corpora to allow after execution.</param>
        public void EnforceOpenCorpusLimit(int max)
        {
            lock (mutex)
            {
                ContainerEntry found;
                int open;
                do
                {
                    found = null;
                    open = 0;
                    foreach (var e in corpusList)
                    {
                        if (e.CorpusObject != null)
                        {
                            ++open;
                            // Picks the open corpus with the oldest LastAccessed as the one to
                            // close.
                            if (found == null || found.CorpusObject.LastAccessed > e.CorpusObject.LastAccessed)
                            {
                                found = e;
                            }
                        }
                    }
                    if (open > max)
                    {
                        TimeStamp now = TimeStamp.UtcNow;
                        var lastaccessed = new TimeStamp(found.CorpusObject.LastAccessed);
                        // If even the least recently used corpus was touched under 10 seconds ago,
                        // the limit is left exceeded and only a warning is logged.
                        if (now.Time - lastaccessed.Time < 10)
                        {
                            Log.WriteWarning("The OpenCorpus limit was exceeded, but all open corpora are in use. Resource allocation policy should be reviewed.");
                            return;
                        }
                        // If the close fails the same entry would be chosen again on the next pass,
                        // so the limit is left exceeded and only a warning is logged.
                        if (!CloseCorpus(found))
                        {
                            Log.WriteWarning("The OpenCorpus limit was exceeded, but all open corpora are in use. Resource allocation policy should be reviewed.");
                            return;
                        }
                    }
                } while (open > max);
            }
        }

        /// <summary>
        /// Adds a new entry to the container and opens its corpus.
        /// </summary>
        /// <param name="ci">CorpusInfo describing the container to add (incl.full path).</param>
        /// <returns></returns>
        private ContainerEntry AddNewEntry(CorpusInfo ci)
        {
            ContainerEntry ce = new ContainerEntry();
            ce.Descriptor = ci;
            lock (mutex)
            {
                this.OpenCorpus(ce);
                this.corpusList.Add(ce);
            }
            return ce;
        }

        private void OpenCorpus(ContainerEntry centry)
        {
            if (centry.Descriptor.FullPath == "")
            {
                throw new ResourceCorruptException(centry.Descriptor.Guid, null, ExceptionMessageSources.TaskRequest, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceCorrupt, "AllResources"), ResourceUI.GetResourceItemName("RD"), centry.Descriptor.Name);
            }

            lock (mutex)
            {
                // Corpora granted exclusively through GetCorpusExclusive cannot be opened until
                // ReleaseCorpusExclusive is called.
                if (exclusiveCorpora.Contains(centry.Descriptor.Guid))
                {
                    throw new CorpusExclusionException(centry.Descriptor.Guid, ExceptionMessageSources.Client, "Corpus.CorpusExclusionException", centry.Descriptor.Name);
                }

                // Leaves room for the corpus about to open, so with MaxOpenItems 8 at most 7 stay
                // open before Open runs.
                this.EnforceOpenCorpusLimit(MaxOpenItems - 1);

                try
                {
                    centry.CorpusObject = Corpus.Open(centry.Descriptor.FullPath);
                    return;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <summary>
        /// Returns an already opened corpus object if the path matches. Otherwise adds a new entry and opens the corpus.
        /// </summary>
        /// <param name="ci">Corpus info describing the resource to fetch.</param>
        /// <returns>Corpus object.</returns>
        public Corpus GetCorpus(CorpusInfo ci)
        {
            // The lookup matches by Guid, not by path.
            ContainerEntry foundEntry = null;
            lock (mutex)
            {
                foreach (ContainerEntry ce in this.corpusList)
                {
                    if (ce.Descriptor.Guid == ci.Guid)
                    {
                        foundEntry = ce;
                        break;
                    }
                }

                // The lock is held from lookup through add, so two threads asking for the same new
                // Guid cannot each add an entry.
                if (foundEntry == null)
                {
                    foundEntry = AddNewEntry(ci);
                }

                // An entry found in the list may have been closed by limit enforcement, so it is
                // reopened here.
                if (foundEntry.CorpusObject == null)
                {
                    OpenCorpus(foundEntry);
                }
                // Touch refreshes LastAccessed, which keeps this corpus from being picked first by
                // idle removal and limit enforcement.
                foundEntry.CorpusObject.Touch();
                return foundEntry.CorpusObject;
            }
        }

        internal void GetCorpusExclusive(CorpusInfo corpusInfo)
        {
            // 50 attempts with 100 ms sleeps give about 5 seconds before giving up.
            int attemptsLeft = 50; // 5 sec
            while (true)
            {
                lock (mutex)
                {
                    if (CloseCorpus(corpusInfo))
                    {
                        // Added under the same lock as the close, so the corpus can no longer be
                        // reopened by GetCorpus until released.
                        exclusiveCorpora.Add(corpusInfo.Guid);
                        break;
                    }
                }

                attemptsLeft--;
                if (attemptsLeft == 0)
                {
                    throw new CorpusExclusionException(corpusInfo.Guid, ExceptionMessageSources.Client, "Corpus.CorpusExclusionException", corpusInfo.Name);
                }
                Thread.Sleep(100);
            }
        }

        internal void ReleaseCorpusExclusive(CorpusInfo corpusInfo)
        {
            lock (mutex)
            {
                if (!exclusiveCorpora.Contains(corpusInfo.Guid))
                {
                    // Releasing a corpus that was not granted exclusively is treated as a caller
                    // error.
                    throw new ApplicationException(string.Format("Corpus {0}({1}) is not opened exclusively.", corpusInfo.Name, corpusInfo.Guid));
                }
                exclusiveCorpora.Remove(corpusInfo.Guid);
            }
        }
    }
}
