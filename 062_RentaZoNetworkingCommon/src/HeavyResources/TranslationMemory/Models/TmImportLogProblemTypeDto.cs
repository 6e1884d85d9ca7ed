/*
 * Protobuf enum of import log problems with implicit values 0 to 2; inserting a member renumbers
 * later ones.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models
{
    [ProtoContract]
    public enum TmImportLogProblemTypeDto
    {
        [ProtoEnum]
        Warning,
        [ProtoEnum]
        Skipped,
        [ProtoEnum]
        Failed,
    }
}
