namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Indeterminate covers a selection that is partly added and partly not.
    /// </summary>
    public enum ProjectState
    {
        Added = 0,

        NotAdded = 1,

        Indeterminate = 2,
    }
}
