/*
 * Lists the files of a change-track report, along with their names and document meta infos. Each
 * list starts empty, so a reader gets an empty list rather than null when nothing was set.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ChangeTrackReportResultDto
    {
        [ProtoMember(1)]
        public List<string> ReportFiles { get; set; } = new List<string>();

        [ProtoMember(2)]
        public List<string> ReportFileNames { get; set; } = new List<string>();

        [ProtoMember(3)]
        public List<ReportDocumentMetaInfoDto> DocumentInfos { get; set; } =
            new List<ReportDocumentMetaInfoDto>();
    }
}
