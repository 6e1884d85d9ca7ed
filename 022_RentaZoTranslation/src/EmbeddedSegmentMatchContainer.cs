using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;

namespace RentaZo.Translation
{
    /// <summary>
    /// Container for EmbeddedSegmentMatchStores.
    /// They must be synced with TranslationDocument.SearchIndexContainer,
    /// but since the match store needs to be initialize with docCore, this class is needed to solve circular deps.
    /// These stores are for the whole translation docCore
    /// BUT for a Multi-doc translation docCore, multiple connected docCore is around, 
    /// so each docCore need to get a different match store from this container 
    /// </summary>
    class EmbeddedSegmentMatchContainer
    {
        private readonly TranslationDocumentCore docCore;
        private readonly string projectDirectory;

        private readonly Dictionary<Guid, EmbeddedSegmentMatchStore> stores = new Dictionary<Guid, EmbeddedSegmentMatchStore>();
        
        public EmbeddedSegmentMatchContainer(TranslationDocumentCore docCore, string projectDirectory)
        {
            this.docCore = docCore;
            this.projectDirectory = projectDirectory;
        }

        /// <summary>
        /// Returns embedded matches for a row, creating and caching one store per document guid on
        /// first use.
        /// </summary>
        internal IEnumerable<EmbeddedSegmentMatch> GetMatchesForRow(Guid documentGuid, Guid rowId)
        {
            // A non-view document without a storage directory has nothing to load, so it yields no
            // matches.
            if(!docCore.IsView && docCore.DocumentInfo.StaticInfo.StorageDirectoryName == null) // for filtering in transldoc see MBTD-2320
            {
                return Enumerable.Empty<EmbeddedSegmentMatch>();
            }

            EmbeddedSegmentMatchStore store;
            if(!stores.TryGetValue(documentGuid, out store))
            {
                // In a multi-document view the storage directory depends on which document the row
                // comes from.
                if(docCore.IsView)
                {
                    store = new EmbeddedSegmentMatchStore(docCore.GetDocumentInfoForRow(rowId).GetDocumentStorageDirectoryPath(projectDirectory));
                }
                else
                {
                    store = new EmbeddedSegmentMatchStore(docCore.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory));
                }
                if(!stores.ContainsKey(documentGuid))
                {
                    stores.Add(documentGuid, store);
                }
            }
            return store.GetMatchesForRow(rowId);
        }
    }
}
