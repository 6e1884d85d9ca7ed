/*
 * Protobuf enum of match levels for pre-translation; ExactMatchWithContext is 3, after AnyMatch,
 * not next to ExactMatch.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.AnalysisWithMT
{
    [ProtoContract]
    public enum PreTranslateAcceptanceDto
    {
        [ProtoEnum]
        ExactMatch = 0,
        [ProtoEnum]
        GoodMatch = 1,
        [ProtoEnum]
        AnyMatch = 2,
        [ProtoEnum]
        ExactMatchWithContext = 3
    }

}
