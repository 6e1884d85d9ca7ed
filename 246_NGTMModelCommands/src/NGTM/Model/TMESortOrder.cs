namespace NGTM.Model
{
    /// <summary>
    /// The order of the entries in an editing scope.
    /// </summary>
    public enum TMESortOrder
    {
        ByScore,
        BySource,
        ByTarget,
        ByModifiedDate
    }
}
