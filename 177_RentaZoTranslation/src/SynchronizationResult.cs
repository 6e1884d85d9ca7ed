using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Translation
{
	/// <summary>
	/// Result of a project synchronization.
	/// </summary>
	public class SynchronizationResult
	{
		/// <summary>
		/// Document synchronized (or failed to sync)
		/// </summary>
		public readonly Guid DocumentGuid;
		/// <summary>
		/// Synchronization result for the given document.
		/// </summary>
		public readonly SynchronizationResults Result;
		/// <summary>
		/// Synchronization message.
		/// </summary>
		public readonly string Message;
		/// <summary>
		/// They synchronized document was changed in some way: either the layout, or there was a conflict.
		/// </summary>
		public readonly bool LocalCopyUpdated;
		/// <summary>
		/// In case of successful document sync, these mark the segments changed by the conflict resolution mechanism to display/reassign entry source signs.
		/// </summary>
		public ISet<Guid> SegmentGuidsUpdated;
		/// <summary>
		/// <c>TRUE</c> if between two status snapshots a split or join happened.
		/// </summary>
		public readonly bool SplitJoinHappened;

		public SynchronizationResult(Guid documentGuid, SynchronizationResults result, bool localCopyUpdated, string message = null, HashSet<Guid> segmentGuidsUpdated = null, bool splitJoinHappened = false)
		{
			DocumentGuid = documentGuid;
			Result = result;
			// A null message is stored as an empty string, so callers never have to test Message
			// for null.
			Message = message ?? "";
			LocalCopyUpdated = localCopyUpdated;
			SegmentGuidsUpdated = segmentGuidsUpdated;
			SplitJoinHappened = splitJoinHappened;
		}
	}

	/// <summary>
	/// Combines synchronization results for all documents.
	/// </summary>
	public class SynchronizationResultCombined
	{
		/// <summary>
		/// Shared sentinel for "local edits not yet sent": one result with an empty document GUID
		/// and no local update.
		/// </summary>
		public static readonly SynchronizationResultCombined PendingChanges = new SynchronizationResultCombined(new SynchronizationResult[] { new SynchronizationResult(Guid.Empty, SynchronizationResults.PendingChangesNotSynced, false) });

		public readonly SynchronizationResults Result;
		public readonly string Message;

		public readonly SynchronizationResult[] Documents;

		/// <summary>
		/// Combined status precedence: NoServerConnection, then Error, then ProblemWithView, then
		/// UnresolvedConflicts, else Success. Only Error and ProblemWithView carry a message, taken
		/// from the first matching document.
		/// </summary>
		public SynchronizationResultCombined(IEnumerable<SynchronizationResult> results)
		{
			Message = "";
			Result = SynchronizationResults.Success;

			// The sequence is enumerated several times here, so a lazy query would be re-run on
			// each check. An empty sequence yields Success with no documents.
			if (results.Any(r => r.Result == SynchronizationResults.NoServerConnection))
				Result = SynchronizationResults.NoServerConnection;
			else if (results.Any(r => r.Result == SynchronizationResults.Error))
			{
				Result = SynchronizationResults.Error;
				Message = results.First(r => r.Result == SynchronizationResults.Error).Message;
			}
			else if (results.Any(r => r.Result == SynchronizationResults.ProblemWithView))
			{
				Result = SynchronizationResults.ProblemWithView;
				Message = results.First(r => r.Result == SynchronizationResults.ProblemWithView).Message;
			}
			else if (results.Any(r => r.Result == SynchronizationResults.UnresolvedConflicts))
				Result = SynchronizationResults.UnresolvedConflicts;


			// Materialized after the checks, so the array holds every per-document result,
			// including the successful ones.
			Documents = results.ToArray();
		}

	}
}
