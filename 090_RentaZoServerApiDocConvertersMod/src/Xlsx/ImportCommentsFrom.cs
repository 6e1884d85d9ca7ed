/*
 * Values are positional, so EntireDocument is 0 and SpecificCellRanges is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    [ProtoContract]
    public enum ImportCommentsFrom
    {
	    [ProtoEnum]
	    EntireDocument,
	    [ProtoEnum]
	    SpecificCellRanges
    }
}
