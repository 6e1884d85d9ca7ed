/*
 * Values are positional, from SameAsImport at 0 through DoNotWrite at 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Common
{
	[ProtoContract]
	public enum WriteBomModeDto
	{
		[ProtoEnum]
		SameAsImport,
        [ProtoEnum]
        Write,
        [ProtoEnum]
        DoNotWrite
	}
}
