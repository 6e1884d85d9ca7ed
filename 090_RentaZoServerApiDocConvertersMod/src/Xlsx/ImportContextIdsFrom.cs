/*
 * Values are positional: EntireDocument is 0, SpecificCellRanges 1 and ApplyRulesFromComments 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    [ProtoContract]
    public enum ImportContextIdsFrom
    {
        [ProtoEnum]
        EntireDocument,
        [ProtoEnum]
        SpecificCellRanges,
        [ProtoEnum]
        ApplyRulesFromComments
    }
}
