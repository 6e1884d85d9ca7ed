/*
 * Values are positional, so All is 0, UsedEndOfFile 1 and UsedInline 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum NumberingFormatType
    {
	    [ProtoEnum]
	    All,
	    [ProtoEnum]
	    UsedEndOfFile,
	    [ProtoEnum]
	    UsedInline
    }
}
