/*
 * Values are positional: Information is 0, Error 1, Warning 2 and Other 3.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum CommentType
    {
	    [ProtoEnum]
	    Information,
	    [ProtoEnum]
	    Error,
	    [ProtoEnum]
	    Warning,
	    [ProtoEnum]
	    Other
    }
}
