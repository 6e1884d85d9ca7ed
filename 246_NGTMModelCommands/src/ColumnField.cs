namespace NGTM.Model.Commands
{
    /// <summary>
    /// The concordance column hits are sorted by.
    /// </summary>
    public enum ColumnField
    {
        None,
        Participants,
        Source,
        Target,
        SourceText,
        DateTime,
        Custom
    }
}
