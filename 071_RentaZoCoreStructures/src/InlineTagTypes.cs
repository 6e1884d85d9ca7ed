namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Explicit values keep tag kinds stable when they are stored as numbers.
    /// </summary>
    public enum InlineTagTypes
    {
        Open = 0,
        Close = 1,
        Empty = 2,
        // The names the NGTM conversions use for the same kinds.
        Start = Open, End = Close, Virtual = Empty,
    }
}
