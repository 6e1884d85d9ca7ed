/*
 * Levenshtein counts for one group: segments, words, edited segments and the absolute distance as
 * ints, with the normalized distance as a double.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class LevenshteinEditDistanceResultDto
    {
        [ProtoMember(1)]
        public int Segments { get; init; }

        [ProtoMember(2)]
        public int Words { get; init; }

        [ProtoMember(3)]
        public int EditedSegments { get; init; }

        [ProtoMember(4)]
        public int AbsoluteEditDistance { get; init; }

        [ProtoMember(5)]
        public double NormalizedEditDistance { get; init; }
    }
}
