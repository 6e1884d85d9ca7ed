/*
 * Four positional values, from TopDownLeftRight at 0 through RightLeftTopDown at 3.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    [ProtoContract]
    public enum CellProcessingOrder
    {
			[ProtoEnum]
			TopDownLeftRight,
			[ProtoEnum]
			LeftRightTopDown,
			[ProtoEnum]
			TopDownRightLeft,
			[ProtoEnum]
			RightLeftTopDown
    }
}
