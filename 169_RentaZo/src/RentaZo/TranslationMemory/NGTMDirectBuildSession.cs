/*
 * Gives a build session that applies each entry change straight to the NGTM engine under a fixed
 * memory name, with no batching. AddEntry and ChangeEntry forward to the engine at once, and the
 * result of AddEntry is converted to a TMStorageResult. Commit, CommitOperations and the dispose
 * methods do no work and report fixed results. AddOperation only appends to an in-memory list.
 * Touch queries the engine for the memory's info and refreshes LastAccessed, which starts at the
 * session's creation time.
 */
using Bridarix.Utils;

using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

using NGTM;
using NGTM.Model.Extensions;

using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory
{
    public class NGTMDirectBuildSession : IBuildSession, ITryDisposable, ILifecycleManaged
    {
        private readonly NGTMEngine tmEngine;
        private readonly string tmName;
        private List<TMOperation> tmOperationCache = new List<TMOperation>();

        public DateTime LastAccessed { get; private set; } = DateTime.UtcNow;

        public NGTMDirectBuildSession(NGTMEngine tmEngine, string tmName)
        {
            this.tmEngine = tmEngine;
            this.tmName = tmName;
        }

        public uint GetFirstEntryID()
        {
            return 0u;
        }

        public TMStorageResult AddEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
        {
            // Duplicates are allowed only when the storage mode is DupesAllowed.
            return this.tmEngine.AddEntry(this.tmName, tmEntry, storageBehavior.StorageMode == TMStorageModes.DupesAllowed).ToTMStorageResult();
        }

        public void CancelCommit()
        {
        }

        public void ChangeEntry(TMEntry tmEntry)
        {
            this.tmEngine.UpdateEntry(this.tmName, tmEntry);
        }

        public bool Commit()
        {
            return true;
        }

        public uint CommitOperations(TMOperation.CommitDupeMode dupeMode)
        {
            // Queued operations are not sent anywhere by this method; it always returns 0.
            return 0u;
        }

        public void Touch()
        {
            tmEngine.GetInfoByName(this.tmName, false);
            this.LastAccessed = DateTime.UtcNow;
        }

        public bool TryDispose()
        {
            return true;
        }

        public bool TryDisposeDirect()
        {
            return true;
        }

        public void AddOperation(TMOperation operation)
        {
            this.tmOperationCache.Add(operation);
        }
    }
}
