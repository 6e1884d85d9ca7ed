/*
 * Picks a major version and two minor versions to compare. EditDistanceReportSettingsDto carries
 * it as CustomVersionsToCompare.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class CustomVersionsToCompareDto
    {
        [ProtoMember(1)]
        public int MajorVersion { get; set; }

        [ProtoMember(2)]
        public int FirstMinorVersion { get; set; }

        [ProtoMember(3)]
        public int SecondMinorVersion { get; set; }
    }
}
