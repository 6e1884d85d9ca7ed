namespace RentaZo.TMDirectEdit
{
    /// <summary>
    /// States of a HistoryItem. A state is also the row-count change the item brings
    /// (History.CountItemsInInterval adds it): a deleted row takes one away, a new row adds one.
    /// </summary>
    public static class TokenState
    {
        public const int Unchanged = 0;
        public const int New = 1;
        public const int Deleted = -1;

        /// <summary>
        /// Index or key not known yet.
        /// </summary>
        public const int UnknownIndex = -1;
    }
}
