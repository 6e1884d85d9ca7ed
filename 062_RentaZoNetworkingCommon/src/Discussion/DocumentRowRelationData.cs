using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A row of a document a topic is about.</summary>
    [Serializable]
    public class DocumentRowRelationData : PrimaryRelationData
    {
        public string ProjectName { get; set; }
        public string DocumentName { get; set; }
        public string SrourceLang { get; set; }
        public string TargetLang { get; set; }
        public string SourceSegment { get; set; }
    }
}
