/*
 * Bundles what is needed to open a server project: its id, the server URL and, optionally, the ids
 * of the documents to select.
 */
using System;
using System.Collections.Generic;
namespace RentaZo.Project
{
    public class ServerProjectOpenInfo
    {
        public Guid ProjectId;
        public String ServerURL;
        public List<Guid> SelectDocumentIds;
        public ServerProjectOpenInfo(Guid pProjectId, string pServerURL)
        {
            ProjectId = pProjectId;
            ServerURL = pServerURL;
        }
        public ServerProjectOpenInfo(Guid pProjectId, string pServerURL, List<Guid> pSelectDocumentIds)
            : this(pProjectId, pServerURL)
        {
            // With the two-argument constructor, SelectDocumentIds stays null rather than an empty
            // list.
            SelectDocumentIds = pSelectDocumentIds;
        }
    }
}
