using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.Translation;
using OlderSegment = RentaZo.Common.Segment;
using SplitJoinRegion = RentaZo.Common.Diagnostics.DesktopDocSyncDump.SplitJoinRegion;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part; written from its caller, ServerDocumentSyncJob, which works on the older in-memory document (242's
    /// TranslationDocData through its CollectionAccessor) while a sync request and response carry the current rows.) The changed
    /// rows of a sync between the two forms, and the split or joined regions of an older document.
    /// </summary>
    internal static class DocumentSyncOlderRows
    {
        // The older row states (105's TranslationState) and the current ones (071's TranslationStates) they stand for, pairwise.
        private static readonly TranslationState[] olderStates =
        {
            TranslationState.NotStarted, TranslationState.PreTranslated, TranslationState.PartiallyEdited, TranslationState.AssembledFromFragments,
            TranslationState.ManuallyConfirmed, TranslationState.Reviewer1Confirmed, TranslationState.MachineTranslated, TranslationState.Rejected, TranslationState.Proofread,
        };
        private static readonly ushort[] currentStates =
        {
            TranslationStates.NotStarted, TranslationStates.PreTranslated, TranslationStates.PartiallyEdited, TranslationStates.AssembledFromFragments,
            TranslationStates.ManuallyConfirmed, TranslationStates.Reviewer1Confirmed, TranslationStates.MachineTranslated, TranslationStates.Rejected, TranslationStates.Proofread,
        };

        /// <summary>
        /// Fills the older change lists of the changes a client sent (ChangesSourceSegments, ChangesTargetSegments, ChangesStatuses)
        /// from its ChangesRows: each row's source (with the row's id and context) and target as older segments, and its status: the
        /// state (proofread is a manual confirmation marked proofread), lock, match rate, propagation, length limit, the role that
        /// last modified it, its comments as the note, and as its time the server time of the row that the client last received.
        /// A request without the time of its last sync asks for all rows (TimeStamp.MinValue).
        /// </summary>
        public static void FillOlderLists(ClientDocumentChanges changes)
        {
            if (changes.LastSyncWithServer == null)
                changes.LastSyncWithServer = TimeStamp.MinValue;
            changes.ChangesSourceSegments = new List<OlderSegment>();
            changes.ChangesTargetSegments = new List<OlderSegment>();
            changes.ChangesStatuses = new List<TranslationSegmentStatus>();
            foreach (TranslationRowImpl row in changes.ChangesRows ?? new List<TranslationRowImpl>())
            {
                OlderSegment source = GridSegmentConverter.ToGridSegment(row.Source);
                source.Id = row.RowID;
                source.Context = row.Meta.ContextId;
                changes.ChangesSourceSegments.Add(source);
                changes.ChangesTargetSegments.Add(GridSegmentConverter.ToGridSegment(row.Target));

                RowDecoration decoration = row.Decoration;
                TranslationSegmentStatus status = new TranslationSegmentStatus();
                int stateIdx = Array.IndexOf(currentStates, decoration.TranslationState);
                status.TranslationState = decoration.TranslationState == TranslationStates.Proofread ? TranslationState.ManuallyConfirmed
                    : stateIdx >= 0 ? olderStates[stateIdx] : TranslationState.NotStarted;
                status.ProofRead = decoration.TranslationState == TranslationStates.Proofread;
                status.MachineTranslated = decoration.TranslationState == TranslationStates.MachineTranslated;
                status.Locked = decoration.Locked;
                status.MatchRate = decoration.MatchRate;
                status.Propagated = decoration.Propagated;
                status.MaxLengthChars = decoration.MaxLengthChars;
                if (decoration.LastModifiedRole <= DocumentAssignmentRole.NotDefined)
                    status.LastModifiedRole = (byte)decoration.LastModifiedRole;
                TimeStamp serverTime = ((IRowDecorationStorage)decoration).ServerTimeStamp;
                status.LastModifiedTime = serverTime ?? TimeStamp.MinValue;
                if (decoration.Comments.Count > 0)
                    status.Note = string.Join("\n", decoration.Comments.Select(c => c.Text));
                changes.ChangesStatuses.Add(status);
            }
        }

        /// <summary>
        /// Makes the ChangesRows of a response from its older change lists (FillOlderLists the other way): each row's time, the
        /// server time it was saved at, is the row's server time stamp, which the client keeps to ask for newer rows next.
        /// </summary>
        public static void FillRows(ClientDocumentChanges changes)
        {
            changes.ChangesRows = new List<TranslationRowImpl>();
            for (int i = 0; i < changes.ChangesIndexes.Count; i++)
            {
                OlderSegment source = changes.ChangesSourceSegments[i];
                TranslationSegmentStatus status = changes.ChangesStatuses[i];
                RowDecorationImpl decoration = new RowDecorationImpl();
                int stateIdx = Array.IndexOf(olderStates, status.TranslationState);
                decoration.TranslationState = status.ProofRead ? TranslationStates.Proofread
                    : stateIdx >= 0 ? currentStates[stateIdx] : TranslationStates.PreTranslated; // the states of rows split or joined by rules
                decoration.Locked = status.Locked;
                decoration.Propagated = status.Propagated;
                decoration.MaxLengthChars = status.MaxLengthChars;
                decoration.LastModifiedRole = status.LastModifiedRole;
                ((IRowDecorationStorage)decoration).SetLastModified(status.LastModifiedTime, string.Empty);
                ((IRowDecorationStorage)decoration).ServerTimeStamp = status.LastModifiedTime;
                if (!string.IsNullOrEmpty(status.Note))
                    decoration.AddComment(new Comment(status.Note, string.Empty, status.LastModifiedTime, 0, CommentOrigin.User, CommentAppliesTo.Target));
                changes.ChangesRows.Add(new TranslationRowImpl(toCoreSegment(source), toCoreSegment(changes.ChangesTargetSegments[i]),
                    new RowMeta(source.Id, source.Context, null, FormattedString.Empty, FormattedString.Empty), decoration));
            }
        }

        private static RentaZo.CoreStructures.Segment toCoreSegment(OlderSegment segment)
        {
            return GridSegmentConverter.ToCoreSegment(segment ?? new OlderSegment());
        }

        /// <summary>
        /// The regions where the rows of the older document and the row ids a client sent differ because rows were split or
        /// joined on one side (177's DocumentExtensions.FindSplitJoinedRegions over the rows' ids), each as the first and last
        /// row of the document and of the client's rows.
        /// </summary>
        public static List<SplitJoinRegion> FindSplitJoinedRegions(this CollectionAccessor accessor, List<Guid> clientRowGuids)
        {
            RentaZo.CoreStructures.Segment empty = SegmentBuilder.CreateFromString(string.Empty);
            List<TranslationRowImpl> rowIds = new List<TranslationRowImpl>();
            for (int row = 0; row < accessor.AllRowCount; row++)
                rowIds.Add(new TranslationRowImpl(empty, empty, new RowMeta(accessor.GetSourceId(row), null, null, FormattedString.Empty, FormattedString.Empty), new RowDecorationImpl()));

            return rowIds.FindSplitJoinedRegions(clientRowGuids).Select(region => new SplitJoinRegion
            {
                LocalDocument = new RentaZo.Common.Range { First = region.LocalDocument.Start, Last = region.LocalDocument.End - 1 },
                ReceivedSegments = new RentaZo.Common.Range { First = region.ReceivedSegments.Start, Last = region.ReceivedSegments.End - 1 },
            }).ToList();
        }
    }
}
