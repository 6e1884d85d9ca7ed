using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    /// <summary>
    /// Request object for deleting documents.
    /// </summary>
    [DataContract]
    public class DeleteDocumentsRequest
    {
        /// <summary>
        /// Guid of the project.
        /// </summary>
        [DataMember]
        public readonly Guid ProjectId;

        /// <summary>
        /// Guids of the docs to delete.
        /// </summary>
        [DataMember]
        public readonly Guid[] DocumentIds;

        /// <summary>
        /// The ids are copied into an array at construction, so later changes to the source do not
        /// affect the request. A null sequence throws.
        /// </summary>
        public DeleteDocumentsRequest(Guid projectId, IEnumerable<Guid> ids)
        {
            ProjectId = projectId;
            DocumentIds = ids.ToArray();
        }
    }
}
