using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Deletes the given content-gateway jobs; ProjectGuid is left empty when the jobs are not taken from one project.
    /// </summary>
    [Serializable]
    public class DeleteTranslationJobsRequest
    {
        public Guid ProjectGuid;
        public CGTranslationJob[] TranslationJobsToBeDeleted;

        public DeleteTranslationJobsRequest(CGTranslationJob[] translationJobsToBeDeleted)
        {
            TranslationJobsToBeDeleted = translationJobsToBeDeleted;
        }
    }
}
