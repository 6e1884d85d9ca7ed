/*
 * Splits counts into categories by match band, from Match101 down to NoMatch, plus all,
 * AutoProagated, XTranslated and fragment rows, each a CountInfoBaseDto. ProtoInclude sends
 * PostTranslationCountInfoForDocumentDto as a subtype in field 101, which keeps that subclass's
 * own tags 1 and 2 apart from these.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    [ProtoInclude(101, typeof(PostTranslationCountInfoForDocumentDto))]
    public class CountInfosDto
    {
        [ProtoMember(1)]
        public CountInfoBaseDto All { get; set; }

        [ProtoMember(2)]
        public CountInfoBaseDto AutoProagated { get; set; }

        [ProtoMember(3)]
        public CountInfoBaseDto XTranslated { get; set; }

        [ProtoMember(4)]
        public CountInfoBaseDto Match101 { get; set; }

        [ProtoMember(5)]
        public CountInfoBaseDto Match100 { get; set; }

        /// <summary>
        /// The band bounds exist only in the property names; no code here checks which band a count
        /// falls into.
        /// </summary>
        [ProtoMember(6)]
        public CountInfoBaseDto Match95_99 { get; set; }

        [ProtoMember(7)]
        public CountInfoBaseDto Match85_94 { get; set; }

        [ProtoMember(8)]
        public CountInfoBaseDto Match75_84 { get; set; }

        [ProtoMember(9)]
        public CountInfoBaseDto Match50_74 { get; set; }

        [ProtoMember(10)]
        public CountInfoBaseDto Fragments { get; set; }

        [ProtoMember(11)]
        public CountInfoBaseDto NoMatch { get; set; }
    }
}
