/*
 * Values are positional, so Skip is 0 and Import is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public enum BackgroundColorFilterModeDto
    {
        [ProtoEnum]
        Skip,
        [ProtoEnum] Import
    }
}
