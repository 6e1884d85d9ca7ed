namespace NGTM.Model
{
    /// <summary>
    /// Which context a memory stores with its entries.
    /// </summary>
    public enum ContextType
    {
        None,
        Double,
        Quad,
        User,
        Both
    }
}
