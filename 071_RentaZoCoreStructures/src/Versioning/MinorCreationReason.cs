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
    }
}
