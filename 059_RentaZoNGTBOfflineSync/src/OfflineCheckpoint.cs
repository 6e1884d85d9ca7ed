namespace RentaZo.NGTB.OfflineSync
{
    /// <summary>
    /// The master checkpoint an offline copy was checked out from. Also
    /// serves as the package header for the construct package, which
    /// simply has no baseline.
    /// </summary>
    /// <param name="MasterGuid">The checked-out master's guid.</param>
    /// <param name="FirstNewEntryId">The master's NextEntryId at
    /// checkout; copy-local work allocates ids at or above this.</param>
    /// <param name="CheckoutServerTime">Server time at checkout; scopes
    /// the copy's local edits for round and download snapshots.</param>
    /// <param name="Username">The synchronizing user.</param>
    /// <param name="Privileges">The user's rights at checkout.</param>
    public sealed record OfflineCheckpoint(string MasterGuid, int FirstNewEntryId,
        System.DateTime CheckoutServerTime, string Username, int Privileges);
}
