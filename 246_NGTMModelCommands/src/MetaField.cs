namespace NGTM.Model.Commands
{
    /// <summary>
    /// Which entry event (creation or change) concordance sorting reads.
    /// </summary>
    public enum MetaField
    {
        Creation,
        Change
    }
}
