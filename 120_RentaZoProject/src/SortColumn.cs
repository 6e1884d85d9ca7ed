namespace RentaZo.Project
{
    /// <summary>
    /// The columns the online project list can be ordered by. The values are the column index
    /// saved in UserApplicationData.SortColumnIndexForCheckoutOnlineProject.
    /// </summary>
    public enum SortColumn
    {
        Name = 0,
        CreationTime = 1,
        Deadline = 2
    }
}
