/*
 * Values are positional, so Advanced is 0 and Simple is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public enum MuLiConfigModeDto
    {
        [ProtoEnum]
        Advanced,
        [ProtoEnum]
        Simple
    }
}
