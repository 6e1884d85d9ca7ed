/*
 * Describes one document inside a report row: name, GUID, target language, a major and minor
 * version number, file path, and the names of the translator and two reviewers.
 */
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReportDocumentMetaInfoDto
    {
        [ProtoMember(1)]
        public string DocumentName { get; set; }
        [ProtoMember(2)]
        public Guid DocumentGuid { get; set; }
        [ProtoMember(3)]
        public string TargetLang { get; set; }
        [ProtoMember(4)]
        public int MajorVer { get; set; }
        [ProtoMember(5)]
        public int MinorVer { get; set; }
        [ProtoMember(6)]
        public string DocumentFilePath { get; set; }
        [ProtoMember(7)]
        public string TranslatorName { get; set; }
        [ProtoMember(8)]
        public string Reviewer1Name { get; set; }
        [ProtoMember(9)]
        public string Reviewer2Name { get; set; }
    }
}
