using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Imports the content of the given content-gateway jobs into a server project.
    /// </summary>
    [Serializable]
    public class ImportContentFromCGRequest
    {
        public Guid ProjectGuid;
        public CGTranslationJob[] TranslationJobsToBeImported;

        public ImportContentFromCGRequest(Guid projectGuid, CGTranslationJob[] translationJobsToBeImported)
        {
            ProjectGuid = projectGuid;
            TranslationJobsToBeImported = translationJobsToBeImported;
        }
    }
}
