/*
 * Pairs a document's info with a division info, travelling as the DocumentInfoBaseDto subtype
 * under include tag 2.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentInfo
{
    [ProtoContract]
    public class DivisionForScopeOperationsDto : DocumentInfoBaseDto
    {
        [ProtoMember(1)] public ServerProjectTranslationDocInfoDto DocumentInfo { get; set; }
        [ProtoMember(2)] public DocDivisionInfoDto DivisionInfo { get; set; }
    }
}
