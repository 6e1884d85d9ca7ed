namespace RentaZo.Common.Remoting
{
	/// <summary>
	/// The transport of a remoting channel (ChannelConfiguration.ChannelType); only TCP is supported.
	/// </summary>
	public enum RemotingChannelType
	{
		Tcp
	}
}
