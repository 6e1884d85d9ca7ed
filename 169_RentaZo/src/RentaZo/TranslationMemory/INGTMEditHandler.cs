/*
 * Declares queuing TM operations and committing them from a given first new entry ID.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    public interface INGTMEditHandler
    {
        void AddOperation(TMOperation operation);
        uint CommitOperations(uint firstNewEntryID);
    }
}
