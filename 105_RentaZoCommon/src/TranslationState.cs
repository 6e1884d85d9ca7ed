namespace RentaZo.Common {
    /// <summary>
    /// A segment's translation state in the older segment model (stored as one byte by
    /// TranslationSegmentStatus). No part holds it: written from its callers; the order follows
    /// the same states of RentaZo.DocConverterFramework.TranslationState. The second names callers
    /// use (Confirmed, Edited, PreTranslation) are aliases.
    /// </summary>
    public enum TranslationState : byte {
        NotStarted,
        PreTranslated,
        PartiallyEdited,
        AssembledFromFragments,
        ManuallyConfirmed,
        Proofread,
        MachineTranslated,
        Rejected,
        Reviewer1Confirmed,
        NotInvolved, // the old grid's status box (147 TranslationStatusCtrl) shows these three
        NotTranslated,
        PrefillZero,
        SplitByRules, // the older model's states of rows split/joined by segmentation rules (242's CollectionAccessor)
        JoinedByRules,
        JoinedAndSplitByRules,
        ConfirmedTranslation = ManuallyConfirmed, // older names (242's CollectionAccessor, TranslationDocData)
        FragmentAssembled = AssembledFromFragments,
        Empty = NotStarted,
        Confirmed = ManuallyConfirmed,
        Edited = PartiallyEdited,
        PreTranslation = PreTranslated,
    }
}
