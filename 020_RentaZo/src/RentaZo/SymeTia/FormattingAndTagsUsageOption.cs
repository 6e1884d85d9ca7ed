namespace RentaZo.SymeTia
{
    /// <summary>
    /// What the plug-in sends for a segment; the settings combo box maps its index straight to
    /// this value (0 plain text, 1 formatting and tags).
    /// </summary>
    public enum FormattingAndTagsUsageOption
    {
        PlainTextOnly,
        BothFormattingAndTags,
        OnlyTags
    }
}
