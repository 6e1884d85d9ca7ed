namespace RentaZo.Translation
{
    /// <summary>
    /// Written from its caller (242's TranslationDocData.CompactSave, which writes the format version after
    /// the "MQ" mark of the older in-memory document's data): in RentaZo.Translation in no part (018's
    /// internal RentaZo.Migration.Document.DBVersionInfo reads the same format, 5.0).
    /// </summary>
    internal static class DBVersionInfo
    {
        public static byte currentDBVersionMajor = 5;
        public static byte currentDBVersionMinor = 0;
    }
}
