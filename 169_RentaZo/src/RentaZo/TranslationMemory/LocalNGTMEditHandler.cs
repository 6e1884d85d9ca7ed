/*
 * Collects TM operations in memory for one named TM. On commit it sends the whole list, along with
 * the first new entry ID, to the NGTM engine. The list is cleared only after that call returns, so
 * operations stay queued if the commit throws.
 */
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using NGTM.Model;

namespace RentaZo.TranslationMemory
{
    public class LocalNGTMEditHandler : INGTMEditHandler
    {
        string tmName;
        List<TMOperation> tmOperations = new List<TMOperation>();

        public LocalNGTMEditHandler(string tmName)
        {
            this.tmName = tmName;
        }

        public void AddOperation(TMOperation operation)
        {
            this.tmOperations.Add(operation);
        }

        public uint CommitOperations(uint firstNewEntryID)
        {
            uint result = (TMEngineCollection.GetTMEngine(TMEngineType.NGTM) as NGTMEngine).CommitOperations(this.tmName, this.tmOperations, firstNewEntryID);
            this.tmOperations.Clear();
            return result;
        }
    }
}
