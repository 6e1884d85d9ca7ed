namespace Bridarix.Utils.WCF.Client
{
	/// <summary>
	/// Marks calls that a client proxy hands to its wrapper object instead of the WCF channel.
	/// </summary>
	public interface IMqClientChannel
	{
	}
}
