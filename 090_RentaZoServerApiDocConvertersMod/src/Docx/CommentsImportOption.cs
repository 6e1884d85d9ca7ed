/*
 * Values are positional: DoNotImport is 0, AsText 1, AsRenraTorments 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public enum CommentsImportOption
    {
	    [ProtoEnum] DoNotImport,
	    [ProtoEnum] AsText,
	    [ProtoEnum] AsRenraTorments
    }
}
