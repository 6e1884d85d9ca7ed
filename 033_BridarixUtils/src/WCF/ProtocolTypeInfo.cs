namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// What a binding protocol can do: TCP and WebSocket channels carry callbacks, plain HTTP does
	/// not.
	/// </summary>
	public class ProtocolTypeInfo
	{
		public readonly bool SupportsDuplex;

		private ProtocolTypeInfo(bool supportsDuplex)
		{
			SupportsDuplex = supportsDuplex;
		}

		public static ProtocolTypeInfo GetProtocolTypeInfo(BindingProtocol protocol)
		{
			return new ProtocolTypeInfo(protocol != BindingProtocol.Http && protocol != BindingProtocol.Https);
		}
	}
}
