/*
 * A sink for imported entries: each entry arrives with its storage behavior, OnImportFinished
 * marks the end, and Dispose releases the session.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.Import
{
    public interface ITMImportSession : System.IDisposable
    {
        void AddEntry(TMEntry entry, TMStorageBehavior storageBehavior);
        void OnImportFinished();
        void Dispose();
    }
}
