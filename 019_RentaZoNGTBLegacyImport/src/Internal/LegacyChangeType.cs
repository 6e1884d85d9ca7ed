namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Type codes of the legacy change-log records (<see cref="LegacyChangeLogEntry.ChangeType"/>).
    /// Language adds carry a narrow payload, term adds and edits a wide one, meta changes a meta value.
    /// </summary>
    internal static class LegacyChangeType
    {
        public const int EntryAdded = 0;
        public const int EntryDeleted = 1;
        public const int LanguageAdded = 2;
        public const int LanguageDeleted = 3;
        public const int TermAdded = 4;
        public const int TermDeleted = 5;
        public const int TermEdited = 6;
        public const int MetaAdded = 7;
        public const int MetaDeleted = 8;
        public const int MetaEdited = 9;
    }
}
