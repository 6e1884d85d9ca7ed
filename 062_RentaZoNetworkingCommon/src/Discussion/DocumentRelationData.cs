using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A document a topic is about.</summary>
    [Serializable]
    public class DocumentRelationData : PrimaryRelationData
    {
        public string ProjectName { get; set; }
        public string DocumentName { get; set; }
        public string SrourceLang { get; set; }
        public string TargetLang { get; set; }
    }
}
