namespace RentaZo.QA
{
    /// <summary>
    /// The warnings the tracked-changes QA check (222's Checkers.TrackChanges, codes 0xdc and 0xdd of the QA
    /// provider) gives, as SegmentCheckInfo.GeneratorAndCodeInt values (generator * 1000 + code).
    /// </summary>
    public static class SegmentTrackedChangesQA
    {
        public enum TrackedChangeWarningCode
        {
            TrackDeletion = (int)RentaZo.CoreStructures.ErrorWarningProviderID.QAProviderID * 1000 + 0xdc,
            TrackInsertion = (int)RentaZo.CoreStructures.ErrorWarningProviderID.QAProviderID * 1000 + 0xdd
        }
    }
}
