/*
 * Edit distance report options on top of ReportSettingsDto. CustomVersionsToCompare is null unless
 * it was set.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditDistanceReportSettingsDto : ReportSettingsDto
    {
        [ProtoMember(1)]
        public short Versions { get; set; }

        [ProtoMember(2)]
        public bool IncludeLockedRows { get; set; }

        [ProtoMember(3)]
        public CustomVersionsToCompareDto CustomVersionsToCompare { get; set; }
    }
}
