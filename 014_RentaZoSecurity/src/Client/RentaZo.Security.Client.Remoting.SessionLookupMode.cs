namespace RentaZo.Security.Client
{
    /// <summary>
    /// Chooses how the client session manager finds a user session.
    /// </summary>
    public enum SessionLookupMode
    {
        Legacy,
        DesktopApi,
        AllowGuest = DesktopApi,
        FindAll = Legacy,
        // 147's RemoteResourceUpdater: find the session or log in anew.
        GetOrNew = Legacy,
        // 120's dashboard, project connect, handoff importers, local copy fetcher: the plain lookup (login if needed).
        Global = Legacy,
        AllowLoginIfNotLoggedIn = Legacy,
        SearchHistory = Legacy,
        None = Legacy
    }
}
