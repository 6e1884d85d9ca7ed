/*
 * Values are positional, so UseFromTranslation is 0, the type's default, and UseFromSourceFile is
 * 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MXliff
{
    [ProtoContract]
    public enum ExportRentaZoMatchRateOptionDto
    {
	    [ProtoEnum]
	    UseFromTranslation,
	    [ProtoEnum]
	    UseFromSourceFile
    }
}
