/*
 * Values are positional, so Above is 0 and Below is 1.
 */
using ProtoBuf;
namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    [ProtoContract]
    public enum VerticalDirection
    {
	    [ProtoEnum]
	    Above,
	    [ProtoEnum]
	    Below
    }
}
