using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Common
{
	/// <summary>
	/// Values are positional, so Inline is 0 and Rentazo is 1; keep the order to stay
	/// wire-compatible.
	/// </summary>
	[ProtoContract]
	public enum MarkupType
	{
		[ProtoEnum] Inline,
		[ProtoEnum] Rentazo,
	}
}
