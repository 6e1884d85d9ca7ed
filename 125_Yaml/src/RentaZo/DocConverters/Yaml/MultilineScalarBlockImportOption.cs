/*
 * Two choices for importing multiline scalar blocks; SeparateSegment, being zero, is the default.
 */
namespace RentaZo.DocConverters.Yaml
{
    public enum MultilineScalarBlockImportOption
    {
        SeparateSegment,
        SameSegmentWithMmQTag,
    }
}
