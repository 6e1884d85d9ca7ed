/*
 * Carries the switches chosen for a count report, such as target counts, a status report,
 * per-document rows, Asian/non-Asian splits and weighted counts. A false value is not written, and
 * an absent field reads back as false.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class CountOptionsDto
    {
        [ProtoMember(1)]
        public bool ShowCounts { get; set; }

        [ProtoMember(2)]
        public bool IncludeTarget { get; set; }

        [ProtoMember(3)]
        public bool StatusReport { get; set; }

        [ProtoMember(4)]
        public bool ShowForEachDocument { get; set; }

        [ProtoMember(5)]
        public bool ShowAsianNonAsianForSource { get; set; }

        [ProtoMember(6)]
        public bool ShowAsianNonAsianForTarget { get; set; }

        [ProtoMember(7)]
        public bool ShowWeightedCounts { get; set; }
    }
}
