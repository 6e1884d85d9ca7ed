namespace RentaZo.Project
{
    /// <summary>Re-sorts a list by its current order-by choice.</summary>
    public delegate void SortDelegate();
}
