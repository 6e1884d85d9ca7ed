using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A project a topic is about.</summary>
    [Serializable]
    public class ProjectRelationData : PrimaryRelationData
    {
        public string ProjectName { get; set; }
        public string SrourceLang { get; set; }
        public string[] TargetLangs { get; set; }
    }
}
