/*
 * Values are positional, so Left is 0 and Right is 1.
 */
using ProtoBuf;
namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    [ProtoContract]
    public enum HorizontalDirection
    {
	    [ProtoEnum]
	    Left,
	    [ProtoEnum]
	    Right
    }
}
