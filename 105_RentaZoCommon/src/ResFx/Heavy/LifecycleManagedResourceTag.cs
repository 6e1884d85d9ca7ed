namespace RentaZo.Common.ResFx.Heavy
{
    /// <summary>
    /// Tags identifying kinds of resources whose lifecycle is being managed
    /// </summary>
    /// <remarks>The tag is to identify a certain kind of resources, not actually
    ///          to identify a particular resource like that of <seealso cref="ResourceType" />
    ///          enum.
    /// </remarks>
    public enum LifecycleManagedResourceTag
    {
        /// <summary>
        /// Zero is the enum default, so an unset tag reads as Unknown.
        /// </summary>
        Unknown = 0,

        //Loaded Tm object
        LoadedTMObject,

        //Loaded Tb object
        LoadedTBObject,

        //Loaded Copus object
        LoadedCopusObject,

        // Broadly categorize resources as so:

        //  For TM
        TMBatchQueryStatistics,
        /// <summary>
        /// Values after Unknown are implicit and follow declaration order, so inserting a member
        /// renumbers every later tag; new tags go at the end.
        /// </summary>
        TMBatchQueryPretranslation,
        TMBatchQueryExport,
        /// <summary>
        /// The misspelled member names are part of the contract; renaming them breaks callers that
        /// reference them.
        /// </summary>
        TMBacthQueryOther,
        TMEditSession,
        TMBatchAddImport,
        TMBatchAddConfirm,
        TMBatchAddOther,

        //  For TB
        TBBatchAddImport,
        TBBatchAddOrUpdateOther,
        TBBatchQueryOther,
        TBExport,
        TBEditSession,

        //  For RD
        RDEdit,
        RDStatisticsSession,
        RDPretranslationSession,
        RDBatchQueryOther,

        // New tags for various level of lock on TM edit

        //  For TM
        TMEditCommit,

        // For TB Moderated Dictionary
        TBModeratedQuery,
        TBModeratedDelete,
        TBModeratedApprove,

        // No particular kind (the default of callers that pass no tag)
        None,

        // TM query sessions
        QuerySession,
        // 209's LocalTBImportHandler: a termbase build session opened for a plug-in's import
        Plugin,
        // 044's TBOperationsHelper: the build session that fills a new termbase with its first entries
        CreateTermbaseWithEntries,
        // 169's old TM engine: a memory loaded for a query window, its query session, and the
        // build session that replays offline changes.
        TranslationMemory,
        TermBase,
        OfflineChanges,
        // 044's TBExporterToZip and TBImporterFromZip, 209's TBSynchronizer, 044's LocalTB (no kind
        // given; a machine-translation termbase), 136's direct TM editing opened by the user.
        TMEntryExporterThread,
        TBImporterThread11,
        TBGui,
        Unspecified,
        MTTermbase,
        UserInitiated,
        // 209's TBFunctions: the tag of a loaded local termbase.
        HrTab = LoadedTBObject,
        // 120's DeferLoadedResourceStateChangeListener: a loaded TM, termbase or corpus was unloaded.
        TMResource = LoadedTMObject,
        TBResource = LoadedTBObject,
        CorpusResource = LoadedCopusObject,
        // 169's TMImporterFromZip: the build session of a zip import.
        ImportTM = TMBatchAddImport,
        // 214's SDL package TM import: the build session that fills the new TM (as ImportTM).
        ImportTranslationMemory = TMBatchAddImport,
        // 136's LocalTMImporter: the build session of a file import (TMX, CSV, SDLTM), as ImportTM.
        ImportExport = TMBatchAddImport,
        // 120's SDL package import: the build session of a termbase created for the project; a tag of its own,
        // numbered after UserInitiated (37) since the aliases above break the implicit count.
        ProjectResource = 38,
        // 120's project TM conversion (StatisticsProjectTM) and the Transit reference material import (a TM and a termbase build session).
        ProjectTMConversion = 39,
        TransitReferenceDocumentsTM = 40,
        TransitReferenceDocumentsTB = 41
    }
}
