/*
 * Per-file counts for one compared version in an edit distance report. It is sent as subtype tag
 * 11 of EditDistanceFileResultsBaseDto and is also nested as FirstVersion and SecondVersion
 * elsewhere.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditDistanceDiffFileResultsDto : EditDistanceFileResultsBaseDto
    {
        [ProtoMember(1)]
        public int Segments { get; set; }

        [ProtoMember(2)]
        public int Words { get; set; }

        [ProtoMember(3)]
        public int EditedSegments { get; set; }

        [ProtoMember(4)]
        public int Minor { get; set; }

        [ProtoMember(5)]
        public int Major { get; set; }

        [ProtoMember(6)]
        public string Origin { get; set; }

        [ProtoMember(7)]
        public string Comment { get; set; }

        [ProtoMember(8)]
        public string UserName { get; set; }

        /// <summary>
        /// Both distances are strings here, while EditDistanceResultDto holds them as int and
        /// double. Any formatting therefore happens before sending.
        /// </summary>
        [ProtoMember(9)]
        public string AbsoluteEditDistance { get; set; }

        [ProtoMember(10)]
        public string NormalizedEditDistance { get; set; }
    }
}
