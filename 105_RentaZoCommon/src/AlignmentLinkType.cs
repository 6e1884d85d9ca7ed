namespace RentaZo.Common
{
    /// <summary>
    /// How an AlignmentLink was made: by the aligner (an ordinary pair, or an insertion with one
    /// side missing) or kept from the user (KeepOrderUser: both sides set, the aligner cuts the
    /// documents there).
    /// </summary>
    public enum AlignmentLinkType
    {
        AutoOrdinary,
        AutoInsertion,
        KeepOrderUser,
        // 147's AlignmentGrid names AutoInsertion so.
        AutoInsert = AutoInsertion,
        // 225's AlignmentExportController: an aligner's link not yet confirmed, a link the user made, and
        // one the user confirmed (only the last two are exported).
        Unconfirmed = AutoOrdinary,
        Manual = KeepOrderUser,
        Confirmed,
        // 225's older alignment screen and document (AlignmentControl, AlignmentDocument, AlignmentDocumentWindow):
        // a user's link that may cross others, or an insertion (one side -1) the user made.
        Unsynchronized,
        // and its other names for the kinds above.
        Auto = AutoOrdinary,
        AutoNotConfirmed = AutoOrdinary,
        AutoConfirmed = Confirmed,
        UnalignedSegment = AutoOrdinary,
        UserDefinedLink = KeepOrderUser,
        CrossSegmentLink = Unsynchronized
    }
}
