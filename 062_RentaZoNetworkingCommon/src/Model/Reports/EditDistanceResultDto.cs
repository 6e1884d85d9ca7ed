/*
 * One named row of edit distance figures: counts of segments, words and edited segments, an
 * absolute distance and a normalized distance as a double. EditDistanceFileResultsDto holds one of
 * these as a total and a list of them in Results.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditDistanceResultDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public int Segments { get; set; }

        [ProtoMember(3)]
        public int Words { get; set; }

        [ProtoMember(4)]
        public int EditedSegments { get; set; }

        [ProtoMember(5)]
        public int AbsoluteEditDistance { get; set; }

        [ProtoMember(6)]
        public double NormalizedEditDistance { get; set; }
    }
}
