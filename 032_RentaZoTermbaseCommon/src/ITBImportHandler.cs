using RentaZo.TBInterfaces;
using System;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// This interface is the handler for importing into a TB. The TB is locked while it is in process.
    /// The TB is entirely blank at the start of the import, so you must supply a TB global settings to the client that corresponds to its characteristics.
    /// </summary>
    public interface ITBImportHandler : IDisposable
    {
        /// <summary>
        /// Entries are added to a blank TB and become visible only after Commit; Cancel discards
        /// them.
        /// </summary>
        void AddEntry(TBEntry entry);
        void SetEntry(TBEntry entry);
        TBEntry GetEntry(int entryId, string user, bool loadImage);
        /// <summary>
        /// Commit and Cancel end the import; call exactly one before Dispose.
        /// </summary>
        void Commit();
        void Cancel();
        string UserName { get; }
        void UpdateTb(TBGlobalInfo info);
        /// <summary>
        /// Takes a zipped batch, the counterpart of the zipped ranges the export handler produces.
        /// </summary>
        void AddEntriesZipped(byte[] zipFile);
        bool SupportsCustomPrefix { get; }
    }
}
