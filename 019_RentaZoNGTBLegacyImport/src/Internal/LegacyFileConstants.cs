namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Filenames and magic constants for the legacy rentaZo terminology binary store.
    /// </summary>
    internal static class LegacyFileConstants
    {
        public const string SummaryFile         = "MemoQTB.mtb";
        public const string EntryDataFile       = "EntryDat.mtx";
        public const string EntryIndexFile      = "EntryIdx.mtx";
        public const string RelationshipsFile   = "Relationships.mtx";
        public const string ChangeLogIndexFile  = "ChangeLogIdx.mtx";
        public const string ChangeLogDataFile   = "ChangeLogDat.mtx";

        /// <summary>Length of the guid field prefix.</summary>
        public const int GuidFieldLength = 45;

        /// <summary>Magic value meaning "deleted" / "no next item".</summary>
        public const uint DeletedMarker = 0xFFFFFFFF;

        /// <summary>Version constants.</summary>
        public const uint Version_2_0 = 65546;          // (1 << 16) + 10
        public const uint Version_3_5 = 65547;          // (1 << 16) + 11
        public const uint Version_4_5 = 131085;         // (2 << 16) + 13
        public const uint Version_5_0_UTC = 131086;     // (2 << 16) + 14
        /// <summary>
        /// Masks the major part for comparison with CurrentMajorVersion.
        /// </summary>
        public const uint MajorVersionMask = 0xFFFF0000;
        public const uint CurrentMajorVersion = 0x00020000;
    }
}
