/*
 * Wraps a DocDivisionInfoDto so it can serve as the key in
 * PostTranslationCountInfoForDocumentDto.SliceResults.
 */
using RentaZo.Networking.Common.ServerProject.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class SliceIdentifierDto
    {
        [ProtoMember(1)]
        public DocDivisionInfoDto SliceInfo { get; set; }
    }
}
