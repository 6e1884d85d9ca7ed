namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// The base formatting of one segment's source and target (null where not read), keyed by the segment id.
    /// </summary>
    public class SegmentFormats
    {
        public string ID;
        public FontFormat SourceFormat;
        public FontFormat TargetFormat;

        public SegmentFormats(string id, FontFormat sourceFormat, FontFormat targetFormat)
        {
            ID = id;
            SourceFormat = sourceFormat;
            TargetFormat = targetFormat;
        }
    }
}
