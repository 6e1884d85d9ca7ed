namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// int-backed with explicit values so stored rows keep their meaning.
    /// </summary>
    public enum ServerProjectUserAssignmentType: int
    {
        /// <summary>
        /// Manually applied user invitation.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Applied by rentaZo because the user group was added or modified.
        /// </summary>
        Implicit = 1,

        // 120's project users: a user assigned to the project by hand.
        Assigned = Normal,

        // 120's SPOVUsersCtrl: a user in the project for a licence only (its role cells stay blank).
        License = 2
    }
}
