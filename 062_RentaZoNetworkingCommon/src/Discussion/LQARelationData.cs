using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>An LQA finding on a document row that a topic is about.</summary>
    [Serializable]
    public class LQARelationData : PrimaryRelationData
    {
        public string ProjectName { get; set; }
        public string DocumentName { get; set; }
        public string SrourceLang { get; set; }
        public string TargetLang { get; set; }
        public int RowIdx { get; set; }
        public int CategoryIdx { get; set; }
        public int SubCategoryIdx { get; set; }
        public int SeverityIdx { get; set; }
        public string OriginalText { get; set; }
    }
}
