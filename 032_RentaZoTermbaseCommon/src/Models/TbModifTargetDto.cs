/*
 * Protobuf copy of the modification targets, declared in the same order as TBModifTarget's first
 * six members.
 */
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

[ProtoContract]
public enum TbModifTargetDto
{
	[ProtoEnum] Entry,
	[ProtoEnum] EntryMeta,
	[ProtoEnum] Language,
	[ProtoEnum] LanguageMeta,
	[ProtoEnum] Term,
	[ProtoEnum] TermMeta,
}
