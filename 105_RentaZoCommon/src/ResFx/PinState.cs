namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Values are explicit, so these numbers must stay fixed when members are added.
    /// </summary>
    public enum PinState
    {
        Pinned = 0,
        Unpinned = 1,
    }
}
