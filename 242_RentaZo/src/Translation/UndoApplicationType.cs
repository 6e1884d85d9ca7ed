namespace RentaZo.Translation
{
    /// <summary>
    /// Written from its caller (242's CollectionAccessor, which asks a filter/sort undo item whether it
    /// filtered or sorted): in no part. The older name of the two kinds, given as the values that the
    /// built URFilterSort.FilterOrSortItem returns.
    /// </summary>
    internal static class UndoApplicationType
    {
        public const URFilterSort.FilterOrSort Filter = URFilterSort.FilterOrSort.Filter;
        public const URFilterSort.FilterOrSort Sort = URFilterSort.FilterOrSort.Sort;
    }
}
