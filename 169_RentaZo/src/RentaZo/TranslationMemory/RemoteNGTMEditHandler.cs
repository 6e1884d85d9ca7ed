/*
 * Implements INGTMEditHandler with no effect: AddOperation discards every operation, and
 * CommitOperations ignores its argument and returns 0.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    public class RemoteNGTMEditHandler : INGTMEditHandler
    {
        public void AddOperation(TMOperation operation)
        {
            // Stub implementation
        }

        public uint CommitOperations(uint firstNewEntryID)
        {
            // Stub implementation
            return 0;
        }
    }
}
