/*
 * Values are positional: EntireDocument is 0, DoNotImportSelected 1 and ImportSelected 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    [ProtoContract]
    public enum ImportScope
    {
        [ProtoEnum]
        EntireDocument,
        [ProtoEnum]
        DoNotImportSelected,
        [ProtoEnum]
        ImportSelected
    }
}
