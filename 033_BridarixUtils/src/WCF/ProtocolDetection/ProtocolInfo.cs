namespace Bridarix.Utils.WCF.ProtocolDetection
{
	/// <summary>
	/// A protocol found to work with a server, with its reliable-session choice.
	/// </summary>
	public class ProtocolInfo
	{
		public readonly BindingProtocol Protocol;
		public readonly bool UseReliableSession;

		public ProtocolInfo(BindingProtocol protocol, bool useReliableSession)
		{
			Protocol = protocol;
			UseReliableSession = useReliableSession;
		}
	}
}
