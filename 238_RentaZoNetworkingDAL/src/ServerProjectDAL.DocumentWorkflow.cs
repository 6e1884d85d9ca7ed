using System;
using System.Linq;
using RentaZo.Networking.Common;

namespace RentaZo.Networking.DAL
{
    /// <summary>
    /// (Written from 237's ServerDocumentSyncJob, which reads a document's workflow step before it commits a user's changes and moves
    /// the step on with SetDocumentWorkflowStatus.)
    /// </summary>
    public static partial class ServerProjectDAL
    {
        /// <summary>
        /// The workflow step of a document of the project (the Document row's WorkFlowStatus); a document that is gone throws
        /// RecordDeletedException.
        /// </summary>
        public static byte GetDocumentWorkflowStatus(Guid serverProjectGuid, Guid documentGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                byte? status = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid && d.DocumentGuid == documentGuid)
                    .Select(d => (byte?)d.WorkFlowStatus).SingleOrDefault();
                if (status == null)
                {
                    SqlHelper.ThrowRecordDeletedException();
                }
                return status.Value;
            }
        }
    }
}
