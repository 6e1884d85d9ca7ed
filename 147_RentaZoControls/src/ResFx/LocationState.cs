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
        Server = RemoteServer
    }
}
