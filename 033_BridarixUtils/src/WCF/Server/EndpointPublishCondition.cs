namespace Bridarix.Utils.WCF.Server
{
	/// <summary>
	/// On which endpoints a contract is published, by whether the protocol supports duplex.
	/// </summary>
	public enum EndpointPublishCondition
	{
		Both,
		DuplexOnly,
		NonduplexOnly,
		// 128's HelloGatewayService: published on every endpoint.
		Always = Both
	}
}
