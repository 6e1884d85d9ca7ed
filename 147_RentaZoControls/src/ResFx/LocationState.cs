namespace RentaZo.Controls.ResFx
{
    /// <summary>
    /// Local is on this machine, RemoteServer on a server, Offline a local copy of a server
    /// resource.
    /// </summary>
    public enum LocationState
    {
        Local,
        Offline,
        RemoteServer,
        // 022's and 158's name for RemoteServer (never saved by name).
        Server = RemoteServer,
        // The resource lists' names (never saved by name): 209 (LOCAL/OnDesktop, REMOTE/RegisteredOffline,
        // GROUPSERVER/OnRemoteServer), 134 (LocalComputer/LocalServer: this computer), 136 (Remote),
        // 158 (local/remote/server; Project: tested together with Local, as 136 tests Local with Offline).
        LOCAL = Local,
        OnDesktop = Local,
        LocalComputer = Local,
        LocalServer = Local,
        local = Local,
        REMOTE = Offline,
        RegisteredOffline = Offline,
        Project = Offline,
        remote = Offline,
        GROUPSERVER = RemoteServer,
        OnRemoteServer = RemoteServer,
        Remote = RemoteServer,
        server = RemoteServer
    }
}
