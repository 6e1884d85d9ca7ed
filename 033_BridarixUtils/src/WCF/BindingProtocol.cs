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
		NetTcp,
		WSHttp,
		// NetTcp with several channels multiplexed over one connection (CALWCFPolicy's supported protocols).
		NetTcpSmux
	}
}
