namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Values are explicit, so these numbers must stay fixed when members are added.
    /// </summary>
    public enum PinState
    {
        Pinned = 0,
        Unpinned = 1,
        // 136's and 158's name (a UI state, never saved or sent).
        NotPinned = Unpinned,
    }
}
