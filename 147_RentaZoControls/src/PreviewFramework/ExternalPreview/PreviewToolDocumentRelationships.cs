/*
 * Keeps a many-to-many link between documents and preview tools as two mirrored dictionaries of id
 * sets, one keyed by document and one by tool, so either side can be looked up directly. Every add
 * or remove updates both maps together. Removals drop any key whose set becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    internal class PreviewToolDocumentRelationships
    {
        private readonly Dictionary<Guid, HashSet<Guid>> previewToolIdDocumentGuidMapping;
        private readonly Dictionary<Guid, HashSet<Guid>> documentGuidPreviewToolIdMapping;

        public PreviewToolDocumentRelationships()
        {
            this.previewToolIdDocumentGuidMapping = new Dictionary<Guid, HashSet<Guid>>();
            this.documentGuidPreviewToolIdMapping = new Dictionary<Guid, HashSet<Guid>>();
        }

        public void AddDocumentRelationships(Guid documentGuid, HashSet<Guid> previewToolIds)
        {
            // The document gets an entry even when previewToolIds is empty, so a document with no
            // tools can exist until it is removed by id.
            if (!this.documentGuidPreviewToolIdMapping.ContainsKey(documentGuid))
            {
                this.documentGuidPreviewToolIdMapping.Add(documentGuid, new HashSet<Guid>());
            }

            foreach (Guid previewToolId in previewToolIds)
            {
                this.documentGuidPreviewToolIdMapping[documentGuid].Add(previewToolId);

                if (!this.previewToolIdDocumentGuidMapping.ContainsKey(previewToolId))
                {
                    this.previewToolIdDocumentGuidMapping.Add(previewToolId, new HashSet<Guid>());
                }

                // Sets make repeated adds of the same pair harmless in both directions.
                this.previewToolIdDocumentGuidMapping[previewToolId].Add(documentGuid);
            }
        }

        public void RemoveDocumentRelationships(Guid documentGuid, out List<Guid> previewToolIdsWithoutAttachedDocuments)
        {
            if (this.documentGuidPreviewToolIdMapping.TryGetValue(documentGuid, out HashSet<Guid> previewToolIds))
            {
                this.documentGuidPreviewToolIdMapping.Remove(documentGuid);

                foreach (Guid previewToolId in previewToolIds)
                {
                    // Indexing without a check relies on both maps mirroring each other; a missing
                    // tool key would throw KeyNotFoundException.
                    this.previewToolIdDocumentGuidMapping[previewToolId].Remove(documentGuid);
                    if (this.previewToolIdDocumentGuidMapping[previewToolId].Count == 0)
                    {
                        this.previewToolIdDocumentGuidMapping.Remove(previewToolId);
                    }
                }

                // Example: document A is linked to T1 and T2, and document B to T2. Removing A
                // empties T1's set and deletes it, while T2 keeps B, so the list is [T1].
                previewToolIdsWithoutAttachedDocuments = 
                    previewToolIds.Where(id => !this.previewToolIdDocumentGuidMapping.ContainsKey(id)).ToList();
            }
            else
            {
                // An unknown document yields an empty list rather than null.
                previewToolIdsWithoutAttachedDocuments = new List<Guid>();
            }
        }

        public void RemovePreviewToolRelationships(Guid previewToolId)
        {
            if (this.previewToolIdDocumentGuidMapping.TryGetValue(previewToolId, out HashSet<Guid> documentIds))
            {
                this.previewToolIdDocumentGuidMapping.Remove(previewToolId);

                foreach (Guid documentId in documentIds)
                {
                    this.documentGuidPreviewToolIdMapping[documentId].Remove(previewToolId);
                    if (this.documentGuidPreviewToolIdMapping[documentId].Count == 0)
                    {
                        this.documentGuidPreviewToolIdMapping.Remove(documentId);
                    }
                }
            }
        }

        public void Clear()
        {
            this.previewToolIdDocumentGuidMapping.Clear();
            this.documentGuidPreviewToolIdMapping.Clear();
        }
    }
}
