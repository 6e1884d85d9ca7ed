/*
 * Values are positional: NewSegment is 0, InlineTag 1, InlineTagAndNewSegment 2, so reordering
 * changes wire values.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum SpecialCharacterImportType
    {
	    [ProtoEnum]
	    NewSegment,
	    [ProtoEnum]
	    InlineTag,
	    [ProtoEnum]
	    InlineTagAndNewSegment
    }
}
