namespace RentaZo.Translation
{
    /// <summary>
    /// Values the document accessor compares undo items against.
    /// </summary>
    internal static class UndoRedoConsts
    {
        public const URFilterSort.FilterOrSort FilterSortFilterItem = URFilterSort.FilterOrSort.Filter;
    }
}
