/*
 * Extends the shared automated-action context with the client's project document, which the client
 * actions use for translation infos, reports and exports.
 */
using System.Collections.Generic;
using RentaZo.Common.Job;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.CoreStructures;
using RentaZo.Networking.Client;

namespace RentaZo.Project
{    
    internal class ClientAutomatedActionContext : AutomatedActionContext
    {
        public ProjectDocument ProjectDocument { get; private set; }

        /// <summary>
        /// The base gets its project GUID from this same document.
        /// </summary>
        public ClientAutomatedActionContext(ProjectDocument projectDocument, List<System.Guid> documentGuids, IPlaceholderResolver placeholderResolver, IJob embeddingJob)
            :base(projectDocument.ProjectGuid, documentGuids, placeholderResolver, embeddingJob)
        {            
            ProjectDocument = projectDocument;            
        }
    }
}
