/*
 * Counts for one group of segments in a fuzzy edit distance report: segments and words, plus one
 * count for each named match range and for NoMatch. The same type serves as the total at report,
 * language and document level and for each category slot of a document.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class FuzzyEditDistanceResultDto
    {
        [ProtoMember(1)]
        public int Segments { get; init; }

        [ProtoMember(2)]
        public int Words { get; init; }

        [ProtoMember(3)]
        public int Rate100 { get; init; }

        [ProtoMember(4)]
        public int Rate95_99 { get; init; }

        [ProtoMember(5)]
        public int Rate85_94 { get; init; }

        [ProtoMember(6)]
        public int Rate75_84 { get; init; }

        [ProtoMember(7)]
        public int Rate50_74 { get; init; }

        [ProtoMember(8)]
        public int NoMatch { get; init; }
    }
}
