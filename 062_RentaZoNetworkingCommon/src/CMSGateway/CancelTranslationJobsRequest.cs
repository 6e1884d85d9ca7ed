using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Cancels the given content-gateway jobs.
    /// </summary>
    [Serializable]
    public class CancelTranslationJobsRequest
    {
        public CGTranslationJob[] TranslationJobsToBeCancelled;

        public CancelTranslationJobsRequest(CGTranslationJob[] translationJobsToBeCancelled)
        {
            TranslationJobsToBeCancelled = translationJobsToBeCancelled;
        }
    }
}
