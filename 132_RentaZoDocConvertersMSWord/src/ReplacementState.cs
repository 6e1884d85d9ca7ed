/*
 * Declares five replacement states, including segment breaks, replace and ignore.
 */
namespace RentaZo.DocConverters.MSWord
{
    public enum ReplacementState
    {
        ReplaceSegmentPartBreak,
        ReplaceSegmentBreak,
        NoReplace,
        Replace,
        Ignore
    }
}
