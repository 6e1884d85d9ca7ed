/*
 * Empty protobuf-net base that lets either document-info subtype travel polymorphically; tags 1
 * and 2 pick the subtype.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentInfo
{
    [ProtoContract]
    [ProtoInclude(1, typeof(ServerProjectTranslationDocInfoDto))]
    [ProtoInclude(2, typeof(DivisionForScopeOperationsDto))]
    public class DocumentInfoBaseDto
    {
    }
}
