namespace RentaZo.Controls
{
    /// <summary>
    /// Raised by CategoryIconControl when a category icon is chosen: the category's id and display name.
    /// (In no part of the first commit: written from CategoryIconControl's calls.)
    /// </summary>
    public delegate void ResourceCategorySelectedEventHandler(string id, string name);
}
