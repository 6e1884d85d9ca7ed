namespace RentaZo.Languages
{
    /// <summary>
    /// The loader parses these names from JSON "markType" values, so renaming one breaks existing
    /// data.
    /// </summary>
    public enum PunctuationMarkTypes
    {
        LeftQuote = 0,
        LeftBracket = 1,
        RightQuote = 2,
        RightBracket = 3,
        NeutralQuote = 4,
        Separator = 5,
        Period = 6,
        Dash = 7,
        Hyphen = 8,
        Ellipsis = 9,
        // Mark types the newer QA checkers (quotation marks and brackets, ending and multiple punctuation) test for.
        OpenSingle,
        OpenDouble,
        CloseSingle,
        CloseDouble,
        Neutral,
        Bullet,
        Punctuation,
        PrePunctuation,
        Ignored,
        Symbol,
        Any,
        EndOfSentence,
        LeftQuestionMark,
        RightQuestionMark,
        NeutralQuestionMark
    }
}
