/*
 * Values are positional, so External is 0 and Internal is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum StyleType
    {
	    [ProtoEnum]
	    External,
	    [ProtoEnum]
	    Internal
    }
}
