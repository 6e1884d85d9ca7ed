namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Which position to choose when several qualify.
    /// </summary>
    public enum PositionSelectionPolicy
    {
        Smallest,
        Largest,
        // 222's NumberFormat: the leftmost of the qualifying positions
        SnapLeft = Smallest
    }
}
