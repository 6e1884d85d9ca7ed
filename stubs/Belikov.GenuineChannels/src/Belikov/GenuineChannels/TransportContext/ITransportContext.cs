// Stand-in for Genuine Channels' ITransportContext (not served by any registry): only the member the
// program's files call.
namespace Belikov.GenuineChannels.TransportContext
{
	/// <summary>What a channel knows of its connections.</summary>
	public interface ITransportContext
	{
		/// <summary>The hosts the channel has been asked to reach.</summary>
		KnownHosts KnownHosts { get; }
	}
}
