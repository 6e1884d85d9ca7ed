/*
 * Top-level report envelope: info, settings, one report body per string key, and a
 * string-to-string map of change-track report files.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReportDto
    {
        [ProtoMember(1)]
        public ReportInfoDto Info { get; set; }
        [ProtoMember(2)]
        public ReportSettingsDto Settings { get; set; }
        /// <summary>
        /// Values are typed as the base ReportObjectDto; protobuf-net restores each concrete
        /// subtype from its ProtoInclude tag.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<string, ReportObjectDto> ReportsByLang { get; set; }
        [ProtoMember(4)]
        public Dictionary<string, string> ChangeTrackReportFiles { get; set; }
    }
}
