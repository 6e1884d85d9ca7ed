/*
 * Describes the load status and workload of one index and derives a CorpusIndexState from them.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class IndexInfo
	{
		public enum IndexStatuses
		{
			NotLoaded,
			BeingLoaded,
			Loaded,
			BeingUnloaded,
			Corrupt
		}

		public string SrcLangMain;

		public string TrgLangMain;

		public IndexStatuses IndexStatus;

		public int IndexedEntryCount;

		public DateTime LastAccessed;

		public int LookupSessionCount;

		public bool IndexingSessionExists;

		public int OutOfDateEntriesEstimate;

		public int ExpressQueueSize;

		/// <summary>
		/// Checks in a fixed order and returns the first match. Corrupt status comes first, then
		/// UpToDate when nothing is out of date or queued, even if indexing is suspended. It is
		/// Paused when the manager suspends indexing or the corpus disables it, or under the
		/// project-or-published restriction when a local corpus is not in the current project or a
		/// non-local corpus is not published. It is BeingUpdated when both the corpus Guid and
		/// indexID match the manager's last work; otherwise it is PendingUpdate.
		/// </summary>
		public CorpusIndexState GetCorpusIndexState(CorpusInfo corpusInfo, int indexID, CorpusManagerIndexingInfo corpusManagerInfo, bool IsPartOfCurrentProject)
		{
			CorpusIndexState result;
			if (IndexStatus == IndexStatuses.Corrupt)
			{
				result = CorpusIndexState.Corrupt;
			}
			else if (OutOfDateEntriesEstimate == 0 && ExpressQueueSize == 0)
			{
				result = CorpusIndexState.UpToDate;
			}
			else if (corpusManagerInfo.SuspendIndexingFlag || !corpusInfo.EnableIndexing)
			{
				result = CorpusIndexState.Paused;
			}
			else if ((corpusInfo.IsLocal() && corpusInfo.IndexOnlyIfProjectOrPublished && !IsPartOfCurrentProject) || (!corpusInfo.IsLocal() && corpusInfo.IndexOnlyIfProjectOrPublished && !corpusInfo.IsPublished))
			{
				result = CorpusIndexState.Paused;
			}
			else if (corpusInfo.Guid == corpusManagerInfo.LastCorpusWorkedOn && indexID == corpusManagerInfo.LastCorpusIndexNoWorkedOn)
			{
				result = CorpusIndexState.BeingUpdated;
			}
			else
			{
				result = CorpusIndexState.PendingUpdate;
			}
			return result;
		}
	}
}
