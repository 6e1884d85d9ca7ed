/*
 * Protobuf enum of update intervals. protobuf-net writes these as their numbers, so the values 0
 * to 6 must not change.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
    [ProtoContract]
    public enum UpdateFrequencyDto
    {
        [ProtoEnum]
        Once = 0,
        [ProtoEnum]
        EachHour = 1,
        [ProtoEnum]
        Each4Hour = 2,
        [ProtoEnum]
        Each8Hour = 3,
        [ProtoEnum]
        Each12Hour = 4,
        [ProtoEnum]
        Daily = 5,
        [ProtoEnum]
        Weekly = 6
    }
}
