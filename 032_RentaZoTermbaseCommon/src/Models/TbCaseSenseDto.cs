/*
 * Protobuf copy of the case-sense values, declared in the same order as TBCaseSense's first three
 * members.
 */
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

[ProtoContract]
public enum TbCaseSenseDto
{
	[ProtoEnum] Strict,
	[ProtoEnum] Near,
	[ProtoEnum] Insensitive
}
