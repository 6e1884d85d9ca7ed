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
        ClientApp = Normal,
        // Other names the calling parts (120, 016, 022, 134, 136, 158, 160, 209 ...) give the same choice (judgements from each name and
        // call site: never stored or sent). Windows and prompts shown, as the server jobs' starters do by default:
        DefaultBehavior = Normal, Auto = Normal, Unspecified = Normal, Instance = Normal, Server = Normal, Use = Normal,
        FromResources = Normal, ResourceCenter = Normal, RemotingWithClientEvents = Normal, Manual = Normal,
        Disposable = Normal, Block = Normal, BUGCATCH = Normal, GUI_BEHAVIOR_DEVELOPMENT = Normal, DialogBoxes = Normal, MessageBoxes = Normal,
        ShowMessageBoxes = Normal, ShowErrors = Normal, ShowErrorMessageBox = Normal, ShowMessageOnError = Normal,
        DisplayErrorsDirectly = Normal, ShowWindow = Normal, WithAllStandardGuiHandlers = Normal, GuiIsPresent = Normal, IsInteractive = Normal,
        InteractiveChannelSecurity = Normal, NonModal = Normal, DifferentUIThread = Normal, IndicateProgress = Normal, UseWaitingDialogs = Normal,
        BlockingWithGuiMessage = Normal, RemotingGUIBehaviors_BlockingMessageBox = Normal, WarnAndAskOnRentaZoOperationIssues = Normal,
        MayAskUserForLogin = Normal, AlwaysLogin = Normal, ChallengeIfNeeded = Normal, NotifyIfServerIsDown = Normal,
        // no window at all, the caller handles (or throws) the error:
        AlwaysHide = NoGuiOnError, HideAll = NoGuiOnError, NoShow = NoGuiOnError, NoFormWhatsoever = NoGuiOnError, DoNotShowUI = NoGuiOnError,
        GuiDisabled = NoGuiOnError, NonGui = NoGuiOnError, NonInteractive = NoGuiOnError, Unattended = NoGuiOnError, Off = NoGuiOnError,
        Slient = NoGuiOnError, SuppressAll = NoGuiOnError, FailSilently = NoGuiOnError, HandleAll = NoGuiOnError, Throw = NoGuiOnError,
        ThrowExceptions = NoGuiOnError, LocalizedExceptions = NoGuiOnError, NeverPromptUser = NoGuiOnError, ForbidRelogin = NoGuiOnError,
        AlwaysConfident = NoGuiOnError, NeverShowFromOtherThread = NoGuiOnError, OwnerBatchClient = NoGuiOnError,
        // a window for errors other than an unreachable server:
        AskForNonCommunicationErrors = NoGuiOnConnectError
    }
}
