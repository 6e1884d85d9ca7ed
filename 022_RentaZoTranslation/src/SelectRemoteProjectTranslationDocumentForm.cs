/*
 * Carries the outcome of synchronizing documents. SynchronizationResult holds one document's
 * status, message, whether the local copy changed, whether a split or join happened, and which
 * segment GUIDs were touched. SynchronizationResultCombined folds a sequence of these into one
 * status by a fixed priority: no server connection, then error, then problem with view, then
 * unresolved conflicts, otherwise success. It keeps every input result in Documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Translation
{
    public class SynchronizationResult
    {
        public readonly Guid DocumentGuid;
        public readonly SynchronizationResults Result;
        public readonly string Message;
        public readonly bool LocalCopyUpdated;
        public readonly bool SplitJoinHappened;
        public ISet<Guid> SegmentGuidsUpdated;

        public SynchronizationResult(Guid documentGuid,
                                     SynchronizationResults result,
                                     bool localCopyUpdated,
                                     string message = null,
                                     HashSet<Guid> segmentGuidsUpdated = null,
                                     bool splitJoinHappened = false)
        {
            DocumentGuid = documentGuid;
            Result = result;
            // A null message becomes an empty string, so Message is never null.
            // SegmentGuidsUpdated stays null when no set is passed.
            Message = message ?? String.Empty;
            LocalCopyUpdated = localCopyUpdated;
            SegmentGuidsUpdated = segmentGuidsUpdated;
            SplitJoinHappened = splitJoinHappened;
        }
    }

    /// <summary>
    /// Represents the combined result of synchronizing documents.
    /// </summary>
    public class SynchronizationResultCombined
    {
        /// <summary>
        /// Document ID is Guid.Empty.
        /// </summary>
        public static readonly SynchronizationResultCombined PendingChanges =
            new SynchronizationResultCombined(new SynchronizationResult[]
                { new SynchronizationResult(Guid.Empty, SynchronizationResults.PendingChangesNotSynced, false) });

        public readonly SynchronizationResults Result;
        public readonly string Message;
        public readonly SynchronizationResult[] Documents;

        /// <summary>
        /// Each Any and First call walks results again, and so does ToArray, so a lazily built
        /// sequence is evaluated once per walk. An empty sequence yields Success with an empty
        /// Documents array.
        /// </summary>
        public SynchronizationResultCombined(IEnumerable<SynchronizationResult> results)
        {
            Message = String.Empty;
            Result = SynchronizationResults.Success;
            // Example: inputs {UnresolvedConflicts, Error "x", NoServerConnection} give
            // NoServerConnection with an empty message, because this branch is tested first.
            if (results.Any(r => r.Result == SynchronizationResults.NoServerConnection))
                Result = SynchronizationResults.NoServerConnection;
            else if (results.Any(r => r.Result == SynchronizationResults.Error))
            {
                Result = SynchronizationResults.Error;
                // Only the first error's message in sequence order is kept, and later error
                // messages are dropped. NoServerConnection and UnresolvedConflicts never carry a
                // message.
                Message = results.First(r => r.Result == SynchronizationResults.Error).Message;
            }
            else if (results.Any(r => r.Result == SynchronizationResults.ProblemWithView))
            {
                Result = SynchronizationResults.ProblemWithView;
                Message = results.First(r => r.Result == SynchronizationResults.ProblemWithView).Message;
            }
            else if (results.Any(r => r.Result == SynchronizationResults.UnresolvedConflicts))
                Result = SynchronizationResults.UnresolvedConflicts;

            Documents = results.ToArray();
        }
    }
}
