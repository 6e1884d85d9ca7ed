/*
 * Protobuf copy of the modification actions, declared in the same order as TBModifAction's Create,
 * Modify and Delete.
 */
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

[ProtoContract]
public enum TbModifActionDto
{
	[ProtoEnum] Create,
	[ProtoEnum] Modify,
	[ProtoEnum] Delete
}
