/*
 * One reviewer change row for a document and editor: edited and intact segment counts, edited,
 * inserted and deleted word amounts, inserted and deleted character amounts, and the document's
 * total segments, words and characters.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReviewerChangeReportItemDto
    {
        [ProtoMember(1)]
        public ReportDocumentMetaInfoDto DocumentInfo { get; set; }
        [ProtoMember(2)]
        public string EditorName { get; set; }
        [ProtoMember(3)]
        public int EditedSegments { get; set; }
        [ProtoMember(4)]
        public int IntactSegments { get; set; }
        /// <summary>
        /// Word and character figures are float while segment counts are int, so these figures can
        /// hold fractional values.
        /// </summary>
        [ProtoMember(5)]
        public float EditedWords { get; set; }
        [ProtoMember(6)]
        public float InsertedWords { get; set; }
        [ProtoMember(7)]
        public float DeletedWords { get; set; }
        [ProtoMember(8)]
        public float InsertedChars { get; set; }
        [ProtoMember(9)]
        public float DeletedChars { get; set; }
        [ProtoMember(10)]
        public int NumOfAllSegments { get; set; }
        [ProtoMember(11)]
        public float NumOfAllWords { get; set; }
        [ProtoMember(12)]
        public float NumOfAllChars { get; set; }
    }
}
