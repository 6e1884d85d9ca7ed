/*
 * Access to corpus records: listing all or only backupable ones, registering and unregistering
 * with a bool result, importing a corpus by GUID from a file into a directory, and reloading.
 */
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public interface ICorpusRegistry
    {
        IEnumerable<CorpusInfo> GetAllCorpusInfos();
        IEnumerable<CorpusInfo> GetAllBackupableCorpusInfos();
        bool RegisterCorpus(CorpusInfo corpus);
        bool UnregisterCorpus(CorpusInfo corpus);
        void ImportCorpus(Guid corpusGuid, string corpusDirectory, string filePathToImportFrom);
        void Reload();
    }
}
