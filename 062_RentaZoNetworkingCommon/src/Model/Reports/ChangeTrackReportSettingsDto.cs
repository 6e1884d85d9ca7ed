/*
 * Settings for a change-track report. ComparedVersions and ReportGrouping are plain ints whose
 * meaning is set by the code that reads them.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ChangeTrackReportSettingsDto
    {
        [ProtoMember(1)]
        public int ComparedVersions { get; set; }

        [ProtoMember(2)]
        public int ReportGrouping { get; set; }

        [ProtoMember(3)]
        public string TargetLanguageCode { get; set; }
    }
}
