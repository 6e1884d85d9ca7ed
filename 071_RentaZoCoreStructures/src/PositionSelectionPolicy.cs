namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Which position to choose when several qualify.
    /// </summary>
    public enum PositionSelectionPolicy
    {
        Smallest,
        Largest
    }
}
