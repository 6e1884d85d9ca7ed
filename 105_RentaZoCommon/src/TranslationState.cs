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
        Confirmed = ManuallyConfirmed,
        Edited = PartiallyEdited,
        PreTranslation = PreTranslated,
    }
}
