/*
 * Values are positional: Accept is 0, Final 1 and Export 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum TrackChangesExportType
    {
	    [ProtoEnum] Accept,
	    [ProtoEnum] Final,
	    [ProtoEnum] Export
    }
}
