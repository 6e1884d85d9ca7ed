/*
 * Integer codes for find-and-replace marks, highlights and outcomes, numbered 1 through 7, and no
 * two codes share a value.
 */
namespace RentaZo.Translation
{
    public static class FindReplaceWarningCodes
    {
        public const int
            SourceMark = 1,
            TargetMark = 2,
            ReplaceFormattingSpoiled = 3,
            ReplaceFormattingNotSpoiled = 4,
            ReplaceFailed = 5,
            SourceHighlight = 6,
            TargetHighlight = 7;
    }
}
