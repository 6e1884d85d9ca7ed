namespace RentaZo.Project
{
    /// <summary>The direction of an order-by choice; None marks the choices not in use.</summary>
    public enum SortDirection
    {
        None,
        Ascending,
        Descending
    }
}
