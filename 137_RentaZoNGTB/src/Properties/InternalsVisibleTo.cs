using System.Runtime.CompilerServices;

// The legacy importer and the offline sync reach into the engine's sessions (BulkEditSession,
// IOfflineBaselineStore, EntryThreeWayMerge).
[assembly: InternalsVisibleTo("RentaZo.NGTB.LegacyImport")]
[assembly: InternalsVisibleTo("RentaZo.NGTB.OfflineSync")]
