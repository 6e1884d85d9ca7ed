/*
 * Protobuf copy of the partial-match levels, declared in the same order as TBPartialMatch's Any,
 * Half, None and Custom.
 */
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

[ProtoContract]
public enum TbPartialMatchDto
{
	[ProtoEnum] Any,
	[ProtoEnum] Half,
	[ProtoEnum] None,
	[ProtoEnum] Custom
}
