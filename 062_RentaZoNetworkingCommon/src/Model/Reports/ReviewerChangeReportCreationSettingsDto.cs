/*
 * Options for building a reviewer change report: grouping and user-selection codes, an explicit
 * user list, tag weights for characters and words, whether to include documents without change or
 * create one per document, and a target language code.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReviewerChangeReportCreationSettingsDto
    {
        [ProtoMember(1)]
        public int Grouping { get; set; }
        [ProtoMember(2)]
        public int UsersToInclude { get; set; }
        [ProtoMember(3)]
        public string[] Users { get; set; }
        [ProtoMember(4)]
        public float CharWeightOfTag { get; set; }
        [ProtoMember(5)]
        public float WordWeightOfTag { get; set; }
        [ProtoMember(6)]
        public bool IncludeDocsWithoutChange { get; set; }
        [ProtoMember(7)]
        public bool CreateSeperateForEachDoc { get; set; }
        [ProtoMember(8)]
        public string TargetLanguageCode { get; set; }
    }
}
