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
    }
}
