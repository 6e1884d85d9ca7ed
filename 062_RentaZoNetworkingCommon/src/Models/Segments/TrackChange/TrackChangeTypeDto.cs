/*
 * Byte-sized protobuf-net enum telling whether a tracked change inserts or deletes text.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.TrackChange
{
    [ProtoContract]
    public enum TrackChangeTypeDto : byte
    {
        [ProtoEnum]
        Insertion,
        [ProtoEnum]
        Deletion
    }
}
