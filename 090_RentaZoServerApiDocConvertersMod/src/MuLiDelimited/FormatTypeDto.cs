/*
 * Values are positional, so Xls is 0 and Csv is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public enum FormatTypeDto
    {
        [ProtoEnum]
        Xls,
        [ProtoEnum]
        Csv
    }
}
