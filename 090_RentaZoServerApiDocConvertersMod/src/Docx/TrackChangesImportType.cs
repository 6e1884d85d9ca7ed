/*
 * Values are positional: Accept is 0, Reject 1 and Import 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum TrackChangesImportType
    {
	    [ProtoEnum] Accept,
	    [ProtoEnum] Reject,
	    [ProtoEnum] Import
    }
}
