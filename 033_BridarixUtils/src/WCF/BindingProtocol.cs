namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// The transports a client can talk to a server over.
	/// </summary>
	public enum BindingProtocol
	{
		Tcp,
		SecureTcp,
		Http,
		Https,
		SecureWebSocket,
		// The security client's protocol set (MqWCFPolicy: BasicHttp, WSHttp, NetTcp; NetTcp runs over TLS).
		BasicHttp,
		NetTcp
	}
}
