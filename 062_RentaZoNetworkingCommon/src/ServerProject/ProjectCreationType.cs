namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// How a project came to be created; values are fixed numbers so stored and sent data keep
    /// their meaning.
    /// </summary>
    public enum ProjectCreationType
    {
        /// <summary>
        /// Default of the creationType parameters in IServerProjectManager.
        /// </summary>
        FromScratch = 0,
        PublishProject = 1,
        HandoffPackage = 2,
        SdlPackage = 3,
        TransitPackage = 4,
        WorldserverPackage = 5,
        ProjectTemplate = 6,
        CloneProject = 7,
        ProjectTemplateTranslateWithRentaZo = 8,
        // The names 120's callers of BeginModifyServerProject and ServerProjectModificationJob pass. Where one names a
        // creation kind above, it is that member; the others are kinds of their own, numbered on from the last.
        /// <summary>A change to an existing project that creates nothing (documents removed, statuses changed).</summary>
        Basic = 9,
        /// <summary>Documents added to an existing project.</summary>
        AddDocuments = 10,
        /// <summary>Changes from the server project's own document pages.</summary>
        ServerProject = 11,
        /// <summary>The documents of a project being created on the server.</summary>
        FullProjectCreation = 12,
        /// <summary>A copy of an existing project (renamed projects).</summary>
        ExistingProject = 13,
        /// <summary>A project from an old PackageHub handoff package together with its TMs and TBs.</summary>
        OldPackageHubAndTmTb = 14,
        /// <summary>No creation type: what servers older than ServerMinVersions.CreateProjectTelemetry are sent.</summary>
        None = 15,
        Unknown = None,
        WithTransitPackage = TransitPackage,
        CreateSDLPackageProject = SdlPackage,
        CreateUsingWorldServerPackage = WorldserverPackage,
        CreateFromExistingHandoffPackage = HandoffPackage,
    }
}
