/*
 * Pairs a document update outcome with counts of committed, uncommitted and response segments.
 */
namespace RentaZo.Translation.Storage
{
    public class DocServerReport
    {
        public DocUpdateResult updateResult;
        /// <summary>
        /// The counters start at zero, so a report whose counts are never set reads as having no
        /// segments.
        /// </summary>
        public int numOfCommitedSegments = 0;
        public int numOfUncommitedSegments = 0;
        public int numOfResponseSegments = 0;
    }
    public enum DocUpdateResult
    {
        CommitedNoServerUpdate,
        CommitedRefreshGrid,
        NotAllCommitedRefreshGrid,
        ServerError,
        DocumentRemovedFromProject,
        DocumentAssignmentRoleIsChangedOnServer

    }
}
