using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// An order of a content-gateway connection with its translation jobs.
    /// </summary>
    [Serializable]
    public class CGOrder
    {
        public string OrderId;
        public string Name;
        public DateTime? Deadline;
        public CGTranslationJob[] TranslationJobs;
    }
}
