/*
 * LQA statistics settings that add ErrorsGroupBy to ReportSettingsDto. The value is set once, when
 * the object is built.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class LqaStatisticsSettingsDto : ReportSettingsDto
    {
        [ProtoMember(1)]
        public LqaStatisticsGroupingDto ErrorsGroupBy { get; init; }
    }
}
