namespace RentaZo.Common
{
    /// <summary>
    /// Written from its callers (242's CollectionAccessor, 177's TranslationDocument and TranslationControl):
    /// in no part. One row of the older in-memory document: its source, target and status.
    /// </summary>
    public class TranslationRowData
    {
        public Segment SourceSegment;
        public Segment TargetSegment;
        public TranslationSegmentStatus Status;
    }
}
