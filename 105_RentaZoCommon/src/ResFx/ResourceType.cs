using System;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// resource type definitions
    /// </summary>
    [Serializable]
    public enum ResourceType
    {
        Local,

        Remote,

        Offline,

        Plugin,

        /// <summary>
        /// Kept at the explicit value 4 so stored values of the other members still read back
        /// correctly.
        /// </summary>
        [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
        LanguageTerminal = 4,

        /// <summary>
        /// A resource listed without a location (the server's termbase listings).
        /// </summary>
        Undefined = 5,

        /// <summary>
        /// A terminology resource: 158's CorpusDisplayedRecord shows one as remote; no resource info returns it.
        /// </summary>
        Terminology = 6,

        // Other names callers give the same locations (aliases): a resource on this computer,
        // one on a server, and a server resource's copy kept on this computer.
        LocalTM = Local,
        LocalTB = Local,
        LocalMuse = Local,
        LocalMaster = Local,
        LocalServerProject = Local,
        // 237's ServerTermbaseManager: the termbases the server keeps on its own disk.
        T = Local,
        ServerTM = Remote,
        RemoteTM = Remote,
        ServerMuse = Remote,
        RemoteMaster = Remote,
        RemoteResource = Remote,
        Server = Remote,
        ServerSide = Remote,
        Cloud = Remote,
        OfflineTM = Offline,
        RemoteAsLocal = Offline,
        LocalMirror = Offline,
        LocalOffline = Offline,
        LocalTBCache = Offline,
        SynchronizedOffline = Offline,
        OfflineSnapshot = Offline,
        // 209's TBFunctions: a local copy that keeps its server Url and OriginalGuid, deleted locally.
        DefaultSafeTbm = Offline,
        // 209's ProjectTBManager: a server termbase (TBFunctions uses Remote for the same) and a
        // termbase in a folder on this computer (TEX sessions); TBFunctions.RefreshInfos: plug-in termbases.
        QTerm = Remote,
        TermBase = Local,
        Structured = Plugin,
        // 120's local copy synchronization: a server TM's or termbase's copy kept on this computer.
        SampleTM = Offline,
        SampleTB = Offline,
        // 147's HeavyResourceControl: a server TM's registration in a server project (TM = Remote, as
        // 120's LocalCopyHelper marks server TM metadata); and three kinds of their own, numbered
        // after the stored values: a picture resource, a notepad (listed only while a project is
        // open) and a local resource of an older version, refused unless it matches this one.
        TM = Remote,
        Image = 6,
        Notepad = 7,
        RentaZoLocalLegacy = 8,
        // 136's NGTM conversion: a Language Terminal resource (TMType.ExternalTerminology, 4).
        ExternalTerminology = 4,
        // 209's TBDisplayedRecord: a server termbase's copy kept on this computer (LocationState.REMOTE/RegisteredOffline,
        // tested before IsLocal); 209's TBResourceControl: the TaaS plug-in termbase; TBCreateForm: the full-text-search
        // term base (TBType.FTS, which TBGlobalInfo.Type casts to 5); RemoveTBFromServerController: a local termbase.
        REMOTE = Offline,
        TaasTerminal = Plugin,
        FtsIndex = 5,
        TB = Local,
        // 120's LocalSDLPackageImportController: the termbase it creates on this computer.
        ttLocal = Local,
        // 120's LocalTransitReferenceDocsImportController: the local termbase it creates for the package's termbases.
        Termbase = Local,
        // 209's TBDirectEditControl (names of an older version): a server resource (checked with its Url and Guid)
        // and a resource in a folder (checked with its Directory, as offline).
        Resource = Remote,
        DirectoryResource = Offline,
    }
}
