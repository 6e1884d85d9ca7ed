using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// One translation job of a content-gateway order, as the server lists it; AttachedMqDocument is null
    /// while no project document holds the job's content.
    /// </summary>
    [Serializable]
    public class CGTranslationJob
    {
        public Guid ConnectionId;
        public int TranslationJobId;
        public string Name;
        public string Url;
        public string SourceLang;
        public string TargetLang;
        public string FileType;
        public CGTranslationJobStatus Status;
        public string OrderId;
        public MQDocument AttachedMqDocument;
        public DateTime LastAction;
    }
}
