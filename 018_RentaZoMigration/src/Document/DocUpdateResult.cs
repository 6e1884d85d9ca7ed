namespace RentaZo.Migration.Document
{
    /// <summary>
    /// Result of the updating SP: Tell the client what has happened.
    /// <para/>
    /// Please don't change numbers!
    /// </summary>
    internal enum DocUpdateResult
    {
        CommitedNoServerUpdate = 0,
        CommitedRefreshGrid = 1,
        NotAllCommitedRefreshGrid = 2,
        ServerError = 3,
        DocumentRemovedFromProject = 4,

        /// <summary>
        /// .. and the user who received the conflicts can update the rows at once.
        /// </summary>
        DocumentAssignmentRoleIsChangedOnServer = 5
    }
}
