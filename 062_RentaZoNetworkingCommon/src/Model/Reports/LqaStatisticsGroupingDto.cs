/*
 * Protobuf enum choosing how LQA statistics are grouped, from full details to severities only,
 * with fixed numbers 0 to 2.
 */
using RentaZo.Networking.Common.Model;
using RentaZo.Networking.Common.Model.LQA;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public enum LqaStatisticsGroupingDto
    {
       [ProtoEnum]
        FullDetails = 0,
       [ProtoEnum]
        SeveritiesOnly = 1,
       [ProtoEnum]
        CategoriesAndSeverities = 2
    }
}
