/*
 * Adapts the reference-document corpus functions to the backup registry interface: listing,
 * filtering to local corpora, importing from a zip and registering, unregistering and reloading.
 * Each member delegates at once to CorpusFunctions or an importer job.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::RentaZo.Common.Job;
    using global::RentaZo.ReferenceDocuments;
    using global::RentaZo.ReferenceDocuments.Common;
    using global::RentaZo.ReferenceDocuments.CorpusManager;
    using global::RentaZo.ReferenceDocuments.Transport;

    public class CorpusRegistry : ICorpusRegistry
    {
        public IEnumerable<CorpusInfo> GetAllCorpusInfos() => CorpusFunctions.GetLocalList(null);

        /// <summary>
        /// Only corpora whose IsLocal() is true are offered for backup.
        /// </summary>
        public IEnumerable<CorpusInfo> GetAllBackupableCorpusInfos() => GetAllCorpusInfos().Where(c => c.IsLocal());

        public void ImportCorpus(Guid corpusGuid, string corpusDirectory, string filePathToImportFrom)
        {
            // The job runs on the calling thread through DoJob and returns only when the import
            // ends.
            var corpusImportTask = new CorpusBinaryImporterFromZip(corpusGuid, corpusDirectory, filePathToImportFrom, null);
            corpusImportTask.DoJob();
        }

        public bool RegisterCorpus(CorpusInfo corpus) => CorpusFunctions.RegisterCorpus(corpus);

        public bool UnregisterCorpus(CorpusInfo corpus) => CorpusFunctions.UnregisterCorpus(corpus);

        public void Reload() => CorpusFunctions.ReloadRegistry();
    }
}
