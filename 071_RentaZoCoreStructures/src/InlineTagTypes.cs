namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Explicit values keep tag kinds stable when they are stored as numbers.
    /// </summary>
    public enum InlineTagTypes
    {
        Open = 0,
        Close = 1,
        Empty = 2,
        // The names the NGTM conversions use for the same kinds.
        Start = Open, End = Close, Virtual = Empty,
        // 147's InlineTagEditorDialog and DefaultCommandHandler, 222's XML checkers, 082, 120, 123, 132, 177, 214: other names of the same kinds
        TagOpen = Open, OpeningTag = Open, Opening = Open, Bpt = Open,
        TagClose = Close, ClosingTag = Close, Closing = Close,
        // 169's TMSdltmParser
        OpenTag = Open, CloseTag = Close,
        TagEmpty = Empty, NoPair = Empty, Standalone = Empty, StandAlone = Empty, StandAloneTag = Empty,
        // 214's TwoColumnRTFSegmentWriter, TagFormatter, QAReportGenerator and LQARowInfo ("<name/>" for Double)
        Begin = Open, kBeginTag = Open, Final = Close, kEndTag = Close, kEmptyElem = Empty, Double = Empty,
        // 222's SpacesAroundTags: a structural tag (not an inline one)
        Structural = 3,
    }
}
