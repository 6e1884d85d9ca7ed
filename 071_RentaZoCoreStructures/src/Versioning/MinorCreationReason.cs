namespace RentaZo.CoreStructures.Versioning
{
    /// <summary>
    /// Members have no explicit values, so their numbers come from declaration order; add new
    /// reasons only at the end if these values are stored.
    /// </summary>
    public enum MinorCreationReason
    {
        Import,
        BilingualExport,
        Reimport,
        ClonedFromOtherTargetLang,
        CreateHandoff,
        CreateDelivery,
        BeforeReceivingDelivery,
        AfterReceivingDelivery,
        BeforeBilingualUpdate,
        AfterBilingualUpdate,
        Snapshot,
        Export,
        EnterProject,
        Synchro,
        BeforePreTranslate,
        AfterPreTranslate,
        Delivered, //WORKFLOW only
        Returned, //WORKFLOW only
        WorkflowStatusChanged, //item prop of WORKFLOW
        FinalizeBeforeReimport,
        LaunchProject,
        MachineTranslationInitiated,
        MachineTranslationResultsFetched,
        /// <summary>
        /// Used only when the major version is unknown, per the inline note.
        /// </summary>
        UnknownReason, //unknown major version case only
        BeforeVersionRevert, //To be able to undo this change
        VersionReverted, //After version revert happened
        BeforeUpdateFromHandoff,
        AfterUpdateFromHandoff,
        BeforeMonolingualUpdate, //Before update from monolingual content (a document file in any supported format)
        AfterMonolingualUpdate, //After updatefrom monolingual content (a document file in any supported format)
        CreateVersion, AddRows, RevertVersion, PostRevertDummy,
        // 177's XliffImportPolicy: a reason the file names that this version does not know, or details it cannot read
        Unknown,
        // 022's TranslationDocument: the versions recorded around an on-the-fly resegmentation
        Formatting,
        // Reasons 120's and 214's project code records (new values: the reasons are stored as numbers): a translator's
        // delivery, one to the server, a pre-translation's save, the versions around a custom code update, the read-only
        // marks a handoff sets and restores, and an item with no version of its own.
        TranslatorDelivery, ServerDelivery, TranslateSave, RightBeforeUpdating, AfterUpdating,
        HandoffUpdateReadOnlyReasons, HandoffRestorePreviousReadOnlyReasons, NotApplicable,
        // 120's ServerProjectSourceFilesControl: the versions it records for the selected documents before an import
        BeforeImport,
        // 214's HandoffBilingXliffUpdater: the versions an export records when it filters translations out
        FilterTranslationsFromExport,
    }
}
