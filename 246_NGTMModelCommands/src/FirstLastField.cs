namespace NGTM.Model.Commands
{
    /// <summary>
    /// Whether concordance sorting takes the first or the last value.
    /// </summary>
    public enum FirstLastField
    {
        First,
        Last
    }
}
