namespace RentaZo.Common.Remoting
{
    /// <summary>
    /// Controls whether remoting shows UI on errors: always, never, or not for connection errors.
    /// </summary>
    public enum RemotingGuiBehavior
    {
        Normal,
        Default = Normal,

        NoGuiOnError,
        Nose = NoGuiOnError,
        None = NoGuiOnError,

        NoGuiOnConnectError,
        // 209's TBFunctions.UpdateProperties.
        Ignore = NoGuiOnError,
        // 209's ProjectTBManager: no window at all, or a window for access errors only (none when the server is unreachable).
        NoGui = NoGuiOnError,
        AskIfAccessError = NoGuiOnConnectError,
        // 147's ClientResourceManager, RemoteLightResourceImporter, RemoteResourceUpdater.
        DefaultGui = Normal,
        Quiet = NoGuiOnError,
        QueryAuthentication = Normal,
        // 160's broadcast message poller and LT user merge jobs.
        Silent = NoGuiOnError,
        IntegrateAuthentication = Normal,
        Interactive = Normal,
        // 120/134/158/209: dialogs shown (Normal); no window at all, the caller handles errors (NoGuiOnError).
        // (No part counts failed calls, so SilentWithoutIncreasingFailCount is plain silence.)
        Standard = Normal,
        Gui = Normal,
        ShowDialogs = Normal,
        Modal = Normal,
        NoGUI = NoGuiOnError,
        SilentOnly = NoGuiOnError,
        DoNotHandle = NoGuiOnError,
        SilentWithoutIncreasingFailCount = NoGuiOnError,
        // 147's topic views and 022's termbase-topic query on a pool thread: the caller handles (or only logs) the failure.
        ThrowOnFail = NoGuiOnError,
        Sync = NoGuiOnError,
        Local = NoGuiOnError,
        NotInteractive = NoGuiOnError,
        // 158's ProjectCorpusManager.CheckPermissions: a call the user waits on, errors shown.
        Blocking = Normal,
        // 147's heavy resource batch operations, called from the client's resource lists.
        ClientApp = Normal
    }
}
