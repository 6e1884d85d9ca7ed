/*
 * Values are positional, so All is 0, Original 1 and Office2007 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Common
{
	[ProtoContract]
	public enum OfficeCompatibility
	{
		[ProtoEnum] All,
		[ProtoEnum] Original,
		[ProtoEnum] Office2007
	}
}
