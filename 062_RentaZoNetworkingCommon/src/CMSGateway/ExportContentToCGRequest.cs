using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Delivers project documents back to their content-gateway jobs.
    /// </summary>
    [Serializable]
    public class ExportContentToCGRequest
    {
        /// <summary>
        /// The documents of one project to deliver.
        /// </summary>
        [Serializable]
        public class ProjectContentToBeExported
        {
            public Guid ProjectGuid;
            public Guid[] DocumentGuids;

            public ProjectContentToBeExported(Guid projectGuid, Guid[] documentGuids)
            {
                ProjectGuid = projectGuid;
                DocumentGuids = documentGuids;
            }
        }

        public ProjectContentToBeExported[] ProjectContentsToBeExported;
        public bool ExportAlreadyDeliveredDocuments;

        public ExportContentToCGRequest(ProjectContentToBeExported[] projectContentsToBeExported, bool exportAlreadyDeliveredDocuments)
        {
            ProjectContentsToBeExported = projectContentsToBeExported;
            ExportAlreadyDeliveredDocuments = exportAlreadyDeliveredDocuments;
        }
    }
}
