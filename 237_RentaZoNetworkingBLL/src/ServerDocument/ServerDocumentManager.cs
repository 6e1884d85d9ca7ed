using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, ServerProjectManager and the online document jobs.) The server's
    /// manager of the documents of its projects: only the members its built callers use, on 238's data access.
    /// </summary>
    public class ServerDocumentManager
    {
        private static readonly ServerDocumentManager instance = new ServerDocumentManager();

        /// <summary>
        /// The one instance the server works with.
        /// </summary>
        public static ServerDocumentManager Instance
        {
            get { return instance; }
        }

        private ServerDocumentManager()
        {
        }

        /// <summary>
        /// Throws unless the project exists, is not closed and the caller may connect to it (what a client working on the
        /// project's documents online needs).
        /// </summary>
        public static void CheckBasicAccessToProjectForOnlineProject(Guid serverProjectGuid)
        {
            ServerProjectManager.ValidateProject(serverProjectGuid, true, true);
        }

        /// <summary>
        /// Removes the documents of a project being deleted, with their rows, within the caller's transaction.
        /// </summary>
        public void DeleteProject(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                List<Document> documents = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid).ToList();
                foreach (Document document in documents)
                {
                    dtx.DocSegments.DeleteAllOnSubmit(document.DocSegments);
                }

                dtx.Documents.DeleteAllOnSubmit(documents);
                dtx.SubmitChanges();
            }
        }
    }
}
