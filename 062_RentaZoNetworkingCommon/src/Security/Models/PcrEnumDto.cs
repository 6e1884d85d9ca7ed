/*
 * Protobuf-net enum of resource kinds such as translation memories, termbases and server projects,
 * numbered from zero in declaration order: TranslationMemory is 0, ServerToServerConnection is 9.
 */
using RentaZo.Security;
using ProtoBuf;

namespace RentaZo.Networking.Common.Security.Models
{
    [ProtoContract]
    public enum PcrEnumDto
    {
        [ProtoEnum]
        TranslationMemory,

        [ProtoEnum]
        Termbase,

        [ProtoEnum]
        ServerProject,

        [ProtoEnum]
        Forum,

        [ProtoEnum]
        License,

        [ProtoEnum]
        Resource,

        [ProtoEnum]
        Corpus,

        [ProtoEnum]
        DiscussionTopic,

        [ProtoEnum]
        Muse,

        [ProtoEnum]
        ServerToServerConnection
    }
}
