namespace RentaZo.Common.Remoting
{
	/// <summary>
	/// The message formatter of a remoting channel (ChannelConfiguration.FormatterType).
	/// </summary>
	public enum RemotingFormatterType
	{
		Binary,
		Soap
	}
}
